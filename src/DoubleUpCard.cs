/*
 * One card in the double-up row: it stores its suit value, picks the matching sprites, and runs
 * the reveal of a newly drawn card. After a 0.5 s wait and one frame, the reveal has
 * DoubleUpManager drop the oldest card and plays the flip animation. When the clip ends it swaps
 * to the tilted face and reopens input.
 */
using System.Collections;
using UnityEngine;

public class DoubleUpCard : MonoBehaviour 
{
	[HideInInspector]
	public int cardSuit;

	public GameObject perspectiveCard;
	public GameObject tiltedCard;
	public Animation anim;
	public LagPosition lagPos;
	public UISprite cardFront;
	[HideInInspector]
	public DoubleUpManager doubleUpManager;

	public UISprite[] suits;
	public UISprite cardBG;

	public void PlayFlipAnimation()
	{
		// Cancels any pending invoke, so a repeated call restarts the 0.5 s wait instead of
		// stacking a second reveal.
		CancelInvoke();
		Invoke("yieldPlayFlipAnimation", 0.5f);
	}

	private void yieldPlayFlipAnimation()
	{
		lagPos.enabled = true;

		StopCoroutine(WaitTillEndOfFrame());
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(WaitTillEndOfFrame());
		}
	}

	private IEnumerator WaitTillEndOfFrame ()
	{
		// Waits one frame before removing the oldest card and starting the flip.
		yield return null;

		doubleUpManager.removeCardFirst();
		anim.Play();
		// ToggleCardTypes runs once the flip clip has finished, which is when the manager accepts
		// input again.
		Invoke("ToggleCardTypes", anim.clip.length);
	}

	public void ToggleCardTypes()
	{
		doubleUpManager.isReadyForInput = true;
		NGUITools.SetActive(perspectiveCard, false);
		NGUITools.SetActive(tiltedCard, true);
	}

	public void changeCardSuit(int suit, bool convert = true)
	{
		if(convert)
		{
			// Turns a suit index into a single bit, e.g. 2 becomes 4; with convert false the value
			// is stored as given. A value matching none of the four constants leaves the sprites
			// unchanged.
			cardSuit = (1 << suit);
		}
		else
		{
			cardSuit = suit;
		}

		for(int i = 0; i < suits.Length; i++)
		{
			if(cardSuit == Game.DubZilch.SPADE)
			{
				suits[i].spriteName = "doubleUp_card_spade";
			}
			else if(cardSuit == Game.DubZilch.HEART)
			{
				suits[i].spriteName = "doubleUp_card_heart";
			}
			else if(cardSuit == Game.DubZilch.CLUB)
			{
				suits[i].spriteName = "doubleUp_card_club";
			}
			else if(cardSuit == Game.DubZilch.DIAMOND)
			{
				suits[i].spriteName = "doubleUp_card_diamond";
			}
		}

		if(cardSuit == Game.DubZilch.SPADE)
		{
			cardFront.spriteName = "cardSpade_persp";
		}
		else if(cardSuit == Game.DubZilch.HEART)
		{
			cardFront.spriteName = "cardHeart_persp";
		}
		else if(cardSuit == Game.DubZilch.CLUB)
		{
			cardFront.spriteName = "cardClub_persp";
		}
		else if(cardSuit == Game.DubZilch.DIAMOND)
		{
			cardFront.spriteName = "cardDiamond_persp";
		}
	}
}
