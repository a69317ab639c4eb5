/*
 * Shows a machine's decal and optional title sprite for a level name, then on click cancels
 * pending engine work and starts a delayed transition to that level. SetLevel must run first, or
 * the empty stored name makes a click load nothing.
 */
using UnityEngine;
using System.Collections;

public class InGameLoadLevel : MonoBehaviour
{
	/// <summary>
	/// The title sprite.
	/// </summary>
	public UISprite titleSprite;
	/// <summary>
	/// The decal.
	/// </summary>
	public UISprite decal;
	/// <summary>
	/// The game logos atlas.
	/// </summary>
	public UIAtlas gameLogosAtlas;

	/// <summary>
	/// Stays empty until SetLevel is called, and PlaySelectedMachine treats an empty or null value
	/// as no level.
	/// </summary>
	private string levelName = string.Empty;

	/// <summary>
	/// Sets the level.
	/// </summary>
	/// <param name="level">Level.</param>
	public void SetLevel(string level)
	{
		levelName = level;
		
		if (decal != null)
		{
			decal.spriteName = level;
			
			decal.MakePixelPerfect();
		}
		
		if (titleSprite != null)
		{
			// The title is hidden when no atlas is set or when the atlas lacks a sprite named, for
			// level "forest", "forest_title".
			if (atlasContains(level + "_title"))
			{
				titleSprite.spriteName = level + "_title";
				
				titleSprite.MakePixelPerfect();
				
				NGUITools.SetActive(titleSprite.gameObject, true);
			}
			else
			{
				NGUITools.SetActive(titleSprite.gameObject, false);
			}
		}
	}

	bool atlasContains(string spriteName)
	{
		if (gameLogosAtlas == null)
		{
			return false;
		}
		
		return gameLogosAtlas.GetListOfSprites(spriteName).size > 0;
	}
	
	void OnClick()
	{
		// Auto and pending actions are cancelled before the level check, so they stop even when no
		// level is set.
		MonoSingletonSelfGenerating<SlotsEngine>.Instance.CancelAutoAndPending();
		
		PlaySelectedMachine();
	}

	void PlaySelectedMachine()
	{
		if (string.IsNullOrEmpty(levelName))
		{
			return;
		}

		LevelManager levelManager = LevelManager.Instance;
		
		if (levelManager == null)
		{
			UnityEngine.Debug.LogError("Cannot switch machines when starting the game scene in editor, start from the main menu first");
		}
		else
		{
			MonoSingletonSelfGenerating<SlotsEngine>.Instance.AddOverlay();
			
			levelManager.loadLevelDelay = 1.5f;
			levelManager.SetCurrentLevel(levelName, true);
			levelManager.StartTransitionToLevel();
	
			MonoSingleton<GameControlUI>.Instance.HideSpinControls();
			NotificationCenter.DefaultCenter.PostNotification(this, "OnLevelLoadingSoon", new Hashtable());
		}
	}
}
