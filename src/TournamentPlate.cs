/*
 * Holds one tournament's display data, fills its icon, prize, buy-in and player labels, and
 * decides what a click does. A click shows a two-second tip while the machine is unavailable or
 * the player cannot afford a paid entry; otherwise every stored value is passed through TD.SetInfo
 * and that object is activated. SetLevelDefinition supplies the definition that availability is
 * judged by and may be called after SetInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class TournamentPlate : MonoBehaviour
{
	private string iconName;
	private decimal totalPrize;
	private decimal buyInCost;
	private int players;
	private decimal[] prizePerRank;
	private decimal[] expPerRank;
	private bool free;

	public GameObject freeFirstTime;
	public GameObject buyInGroup;
	public GameObject tip;
	public UILabel tipLabel;
	public UISprite iconSprite;
	public UITexture iconTexture;
	public UISprite tipSprite;
	public UILabel buyInLabel;
	public UILabel totalPrizeLabel;
	public UILabel playersLabel;
	public TournamentDetails TD;

	private LevelDefinition levelDef;
	private string tournamentName = string.Empty;


	/// <summary>
	/// Unavailable when no level definition is set, or when it is download-only and its asset has
	/// not loaded yet.
	/// </summary>
	private bool isComingSoon 
	{ 
		get
		{
			if (levelDef == null)
			{
				return true;
			}

			if (levelDef.downloadOnly)
			{
				return ! LoadRemoteAsset.Instance.AssetLoaded(levelDef.levelName);
			}

			return false;
		}
	}

	public string TournamentName
	{
		get {	return this.tournamentName;	}
	}

	
	
	public void SetInfo(string spriteName, string tourneyName, int numPlayers, decimal prize, decimal buyin, decimal[] PrizePerRank, decimal[] exp, bool isFree)
	{
		iconName = spriteName;
		totalPrize = prize;
		buyInCost = buyin;
		tournamentName = tourneyName;
		prizePerRank = PrizePerRank;

		if (iconSprite)
		{
			iconSprite.spriteName = iconName;
			iconSprite.MakePixelPerfect();
		}
		if(iconTexture)
		{
			loadTexture(iconName);
			iconTexture.MakePixelPerfect();
		}

		totalPrizeLabel.text = totalPrize.ToString("#,##0");
		buyInLabel.text = buyInCost.ToString("#,##0");
		
		expPerRank = exp;
		players = numPlayers;
		playersLabel.text = players.ToString();
		
		free = isFree;
		NGUITools.SetActive(freeFirstTime, isFree);
		NGUITools.SetActive(buyInGroup, !isFree);
	}

	public void OnEnable ()
	{
		NGUITools.SetActive(tip, false);
	}
	
	public void OnClick()
	{
		// Availability is checked before cost, so an unavailable machine shows the coming-soon tip
		// even to a player who can pay, and free entries skip the credit check.
		if (isComingSoon)
		{
			StartCoroutine( ShowTip(Localization.Localize("coming_soon", string.Empty)));
		}
		else if (App.Player.credits >= buyInCost || free)
		{
			TD.SetInfo(iconName, tournamentName, players, buyInCost, prizePerRank, expPerRank, free);
			NGUITools.SetActive(TD.gameObject, true);	
		}
		else
		{
			StartCoroutine( ShowTip(Localization.Localize("not_enough_credits_upper", string.Empty)));
		}
	}

	System.Collections.IEnumerator ShowTip(string message)
	{
		NGUITools.SetActive(tip, true);
		// The icon texture is dimmed to half alpha for the tip's two seconds, then restored.
		if (iconTexture) iconTexture.alpha = 0.5f;
		tipLabel.text = message;
		yield return new WaitForSeconds(2);
		if (iconTexture) iconTexture.alpha = 1.0f;
		NGUITools.SetActive(tip, false);
	}

	/**
	 * Loads a game_icon into a GameObject
	 */
	private void loadTexture(string machineName)
	{
		LevelDefinition levelDef = LevelManager.Instance.GetLevelDefinition(machineName);
		
		if(levelDef) 
		{ 
			UnityEngine.Texture texture = levelDef.gameLogo;
			// A missing logo is only logged; the null texture is still assigned below.
			if (texture == null)
			{
				Debug.LogError("No Game Logo defined in : " + levelDef.levelName);
			}

			// A new material, either fresh or copied from the current one, is assigned so that
			// setting the texture leaves the original material unchanged.
			Material material;
			if(iconTexture.material == null)
			{
				material = new Material( Shader.Find("Unlit/Transparent Colored") );
			}
			else 
			{
				material = new Material(iconTexture.material);	
			}
			
			iconTexture.material = material;
			iconTexture.mainTexture = texture;
		}
	}

	public void SetLevelDefinition(LevelDefinition def)
	{
		levelDef = def;
	}
}
