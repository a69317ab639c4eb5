/*
 * Builds one Vectrosity 3D line whose vertices are copied from the points transforms, and fades
 * that line in or out. Start records the screen size and picks the transform the highlight
 * particle starts from. It then builds the line through MakeLine and sets the object's active
 * state from activeOnStart. Update recomputes the width only when the screen size changes during
 * play. LineActive fades by tweening alphaValue and pushing each step into the line colour through
 * UpdateAlpha, while InstantLineActive switches at once.
 */
using UnityEngine;
using Vectrosity;
using System.Collections;

[ExecuteInEditMode]
public class LineMaker : MonoBehaviour
{

	public bool activeOnStart = false;
	public bool reDraw = false;
	public VectorLine myLine;
	public Material lineMaterial;
	public bool isTiledTexture = false;
	private LineType lineType = LineType.Continuous;
	public Joins joins = Joins.Weld;
	public float textureScale = 1.0f;
	public Transform[] points = new Transform[0];
	private Vector3[] linePoints = new Vector3[0];
	public Color color = Color.green;
	public float thickness = 2.0f;
	public float fadeDuration = 2.0f;
	public int guiLayer = 16; // 16 = Gui. Find which type you want in the tags and layers window.
	public ParticleSystem lineDotHighlight;
	public bool useEndPoint;
	private Color mColor = Color.green;
	Transform lineStartingDot;

	int screenHeight;
	int screenWidth;
	public float alphaValue { get; set; }
	Vector3[] mLinePoints;
	int pointLength;
	private LineType mLineType;
	private Joins mJoins;
	private Material mlineMaterial;
	private float mWidth;
	private float mThickness;


	// Call Once
	void Start ()
	{
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		VectorLine.SetCamera3D (Camera.main);
		// Integer division: a 1080-pixel-high screen gives 1080 / 129 = 8, so thickness 2 gives a
		// width of 16, and any height under 129 gives 0.
		mWidth = thickness * (screenHeight / 129);

		// With useEndPoint the highlight particle starts at the last point, otherwise at the
		// first.
		if (useEndPoint)
			lineStartingDot = points [points.Length - 1];
		else
			lineStartingDot = points [0];
        
		MakeLine ();
		gameObject.SetActive (activeOnStart);

	}

    void Update()
    {
        // The class also runs in edit mode, so screen size is only tracked while the game is
        // playing.
        if (Application.isPlaying)
        {
            if (screenWidth != Screen.width || screenHeight != Screen.height)
            {
                screenWidth = Screen.width;
                screenHeight = Screen.height;
                mWidth = thickness * (screenHeight / 129);
                myLine.lineWidth = mWidth;
                myLine.Draw3D();
            }
        }
    }

    // Call Once
    void MakeLine ()
    {
        // A parent overrides the inspector layer, so the line renders on the parent's layer.
        if (this.transform.parent != null) guiLayer = this.transform.parent.gameObject.layer;
        // vectorLayer3D is static, so the last MakeLine call sets the layer for every line.
        VectorLine.vectorLayer3D = guiLayer; // The layer this vector should use. This should always be the same for every vector line.

        // Removes a line object left under this transform by an earlier build, so a rebuild never
        // leaves two children with that name.
        if (this.transform.FindChild ("Vector MyLine") != null) {
			DestroyImmediate (this.transform.FindChild ("Vector MyLine").gameObject);
		}
		// With no points no line is built and myLine keeps whatever it held before.
		if (points.Length <= 0)
			return;

		LoadPositions ();
		if (this.transform.FindChild ("Vector MyLine") == null) { 
			//only make one after everything changes
			pointLength = points.Length;
			// The m-prefixed fields keep a snapshot of the settings the line was built with.
			mLinePoints = linePoints;
			mLineType = lineType;
			mJoins = joins;
			mlineMaterial = lineMaterial;
			mColor = color;
			mThickness = thickness;

			screenHeight = Screen.height;
			screenWidth = Screen.width;
			mWidth = thickness * (screenHeight / 129);
			myLine = new VectorLine ("MyLine", linePoints, color, lineMaterial, mWidth, lineType, joins);
			// Parenting the new line under this transform lets the lookup above find and replace
			// it on the next build.
			myLine.vectorObject.transform.parent = this.transform;
			if (isTiledTexture)
				myLine.SetTextureScale (this.transform, textureScale);
			myLine.Draw3D ();
		}
	}

	void LoadPositions ()
	{
		Vector3[] newLine = new Vector3[points.Length];
		for (int i = 0; i < points.Length; i++)
			newLine [i] = points [i].position;
		linePoints = newLine;
	}

	void CheckVectorLine ()
	{
		if (this.myLine == null)
			MakeLine ();
	}

	bool isLineDifferent ()
	{
		for (int i = 0; i < mLinePoints.Length; i++) {
			if (points [i].position != linePoints [i]) {
				return true;
			}
		}
		return false;
	}

	public void LineActive (bool trueOrFalse)
	{
		if (trueOrFalse) {
			// Turning on an object that is already active returns without a tween, and turning off
			// an inactive one returns the same way.
			if (!this.gameObject.activeSelf) {
				// Alpha is set to 0 before activation so the line stays invisible until the
				// fade-in runs.
				UpdateAlpha (0f);
				this.gameObject.SetActive (true);

				if (lineDotHighlight && this.gameObject.activeSelf && this.gameObject.activeInHierarchy) {
					StartCoroutine (moveLineDotParticle ());
				} else {
					
				}

			} else {
				return;
			}
		} else if (!this.gameObject.activeSelf) {
			return;
		}
		//tween the alpha and go from here
		if (this.gameObject.activeSelf && this.gameObject.activeInHierarchy) {
			StartCoroutine (IsVisible (trueOrFalse));
		} else {
		}
	}

	public void InstantLineActive (bool trueOrFalse)
	{
		this.gameObject.SetActive (trueOrFalse);
		if (trueOrFalse) {
			UpdateAlpha (1f);
			if (lineDotHighlight && this.gameObject.activeSelf && this.gameObject.activeInHierarchy) {
				StartCoroutine (moveLineDotParticle ());
			} else {
			}
		} else {
			UpdateAlpha (0f);
		}

	}

	void UpdateAlpha (float currentValue)
	{
		Color color = new Color (this.color.r, this.color.g, this.color.b, currentValue);
		myLine.SetColor (color);
	}

	void TweenAlpha (bool isActive)
	{
		float endValue = isActive ? 1f : 0f;

		// GoKit animates the alphaValue property by name from its current value to endValue.
		// UpdateAlpha does not change that property, so a fade starts wherever the last tween left
		// it.
		var Config = new GoTweenConfig ()
			.floatProp ("alphaValue", endValue, false)
			.onUpdate (tweenAlphUpdate => {
				UpdateAlpha (alphaValue);
			});
		Go.to (this, fadeDuration, Config);
	}

	IEnumerator IsVisible (bool isActive)
	{
		TweenAlpha (isActive);
		yield return new WaitForSeconds (fadeDuration);
		// Deactivation waits until the fade-out has had fadeDuration seconds to finish.
		if (!isActive) {
			this.gameObject.SetActive (false);
		} else
			yield break;
	}

	IEnumerator moveLineDotParticle ()
	{
		lineDotHighlight.transform.position = lineStartingDot.position;
		// Places the particle 1 unit lower on z than the starting point.
		lineDotHighlight.transform.position = new Vector3 (lineDotHighlight.transform.position.x,
            lineDotHighlight.transform.position.y, lineDotHighlight.transform.position.z - 1f);
		lineDotHighlight.startColor = color;

		// The particle plays one frame after it is positioned.
		yield return null;
		lineDotHighlight.Play ();
	}
}
