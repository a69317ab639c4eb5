/*
 * Fills the post-tournament result panel with the rank as an ordinal and a number, the grouped
 * prize and the experience. On exit, it hides that panel, leaves tournament mode and returns to
 * the menu, in that order.
 */
using UnityEngine;

public class TournamentWin : MonoBehaviour 
{
	public Ordinal ordinalLabel;
	public UILabel placeLabel;
	public UILabel winningsLabel;
	public UILabel expLabel;
	public UISprite icon;


	public void SetInfo(decimal prize, int rank, decimal exp)
	{
		ordinalLabel.SetOrdinalString(rank);
		placeLabel.text = rank.ToString();
		winningsLabel.text = prize.ToString("#,##0");
		// Experience is printed without digit grouping, unlike the prize.
		expLabel.text = exp.ToString();
	}

	public void SetIcon(string iconName)
	{
		icon.spriteName = iconName;
	}
	
	public void ExitTournament()
	{
		// hides the post tournament panel
		TournamentManager.Instance.ShowTournamentWinnings(false);
		
		// exits the tournament
		TournamentManager.Instance.ShowTournamentMode(false);
		TournamentManager.Instance.ExitToMenu();
	}
}
