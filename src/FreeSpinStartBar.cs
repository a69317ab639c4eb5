/*
 * Start bar that re-enables its button on each activation; on close, it blocks input, reverses its
 * alpha tweens, then deactivates itself.
 */
using UnityEngine;

public class FreeSpinStartBar : MonoBehaviour 
{
	public UILabel spinsStartLabel;
	public Collider buttonCollider;
	public TweenAlpha[] tweenAlphas = new TweenAlpha[]{};
	
	void OnEnable()
	{
		buttonCollider.enabled = true;
	}
	
	public void CloseAnimation()
	{
		buttonCollider.enabled = false;
		
		if (tweenAlphas.Length > 0)
		{
			for (int i = 0; i < tweenAlphas.Length; i++)
			{
				tweenAlphas[i].Play(false);				
			}
			// Timing follows only the first tween; with no tweens, the object stays active.
			Invoke("ShutOff", tweenAlphas[0].delay + tweenAlphas[0].duration + 0.05f); // second fade, wait for the completion before we disable.
		}		
	}
	
	private void ShutOff()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
