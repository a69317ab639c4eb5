using UnityEngine;
using System.Collections;

/// <summary>
/// Make sure to attach this script to a sprite that has a texture.
/// This script will then download the specified sprite and apply it to the texture.
/// </summary>

[RequireComponent(typeof(UITexture))]
public class DownloadTexture : MonoBehaviour
{
	public string url = "http://www.yourwebsite.com/logo.png";

	Texture2D mTex;

	IEnumerator Start ()
	{
		WWW www = new WWW(url);
		// Waits for the download to finish before reading the texture.
		yield return www;
		mTex = www.texture;

		if (mTex != null)
		{
			UITexture ut = GetComponent<UITexture>();
			ut.mainTexture = mTex;
			ut.MakePixelPerfect();
		}
		// The request is released, but the texture is kept until OnDestroy, since it was created
		// at runtime.
		www.Dispose();
	}

	void OnDestroy ()
	{
		if (mTex != null) Destroy(mTex);
	}
}
