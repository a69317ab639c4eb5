/*
 * Moves a sprite toward random local positions, scales and, optionally, colours, easing a fixed
 * fraction of the way each physics step and picking a new target once it is close enough. The
 * first instance to start clones its GameObject under the same parent, so numberOfDuplicates
 * copies exist in total. A static flag stops the clones from cloning again.
 */
using UnityEngine;

/// <summary>
/// Animates a set of glowing circles
/// </summary>
public class FloatyGlowBall : MonoBehaviour 
{
	public bool colorChange;
	public float borderRadii = 3.0f;
	public Vector3 motionAxis = new Vector3(1f, 1f, 0f);
	public bool keepScaleSquare = true;
	public Vector3 scaleRangeMinAxis = new Vector3(20, 20, 20);
	public Vector3 scaleRangeMaxAxis = new Vector3(250, 250, 250);
	public float scaleSpeed = 0.3f;
	public float movementSpeed = 0.5f;
	public float colorSpeed = 0.03f;
	public int numberOfDuplicates = 1; 
	private UISprite spriteComp;
	private Vector3 nextPosition;
	private Vector3 nextScale;
	private Color nextColor;
	private Vector3 offset;
	private float sqrLen;
	
	/// <summary>
	/// This flag is shared by every instance, and any instance's OnDestroy resets it, so the next
	/// instance to start clones again.
	/// </summary>
	private static bool duplicated = false;
	
	void Start () 
	{
		if(!duplicated)
		{
			duplicated = true;
			
			if(numberOfDuplicates > 1)
			{
				for(int i=1; i<numberOfDuplicates; i++)
				{
					Instantiate(gameObject).transform.parent = gameObject.transform.parent;	
				}
			}
		}

		spriteComp = GetComponent<UISprite>();
		
		doRandomPass();
		transform.localPosition = nextPosition;
		transform.localScale = nextScale;
		spriteComp.setColorSkipCheck = nextColor;
	}
	
	void OnDestroy()
	{
		duplicated = false;
	}
	
	private void doRandomPass()
	{
		// Picks a point within borderRadii of the origin, then scales each axis by motionAxis;
		// with the default (1,1,0), the ball stays in its plane.
		nextPosition = Vector3.Scale(Random.insideUnitSphere * borderRadii, motionAxis);
		
		if(keepScaleSquare)
		{
			nextScale = Vector3.one*Random.Range(scaleRangeMinAxis.x,scaleRangeMaxAxis.x);
		}
		else
		{
			nextScale = new Vector3(Random.Range(scaleRangeMinAxis.x,scaleRangeMaxAxis.x),Random.Range(scaleRangeMinAxis.y,scaleRangeMaxAxis.y),Random.Range(scaleRangeMinAxis.z,scaleRangeMaxAxis.z));
		}
		
		if(colorChange)
		{
			nextColor = vectorToColor(Random.insideUnitSphere);
		}
		else
		{
			nextColor = spriteComp.color;
		}
	}
	
	void FixedUpdate() 
	{
		offset = nextPosition - transform.localPosition; // Determine the vector from current pos to desired final pos.
		sqrLen = offset.sqrMagnitude;
		// The squared distance is compared with a fresh value in [0,1], so a new target is chosen
		// only within one unit, and more often the closer the ball gets.
		if(sqrLen < Random.value)// randomise when we should decide to move to a new position.
		{
			doRandomPass();
		}
		
		transform.localPosition = Vector3.Lerp(transform.localPosition, nextPosition, movementSpeed);//Lerp.
		transform.localScale = Vector3.Lerp(transform.localScale, nextScale, scaleSpeed);
		spriteComp.setColorSkipCheck = Color.Lerp(spriteComp.color,nextColor,colorSpeed);
	}
	
	private Color vectorToColor(Vector3 vec)
	{
		return new Color(vec.x,vec.y,vec.z);
	}
}
