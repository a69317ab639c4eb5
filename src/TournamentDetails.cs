/*
 * Fills one tournament's details panel from the given values and shows either the free group or
 * the buy-in group, never both.
 */
using UnityEngine;

public class TournamentDetails : MonoBehaviour {
    public UISprite iconSprite;
    public UILabel nameLabel;
    public UILabel playersLabel;
    public UILabel buyInLabel;
    public UILabel[] prizeLabels;
    public UILabel[] expLabels;
    public GameObject freeGroup;
    public GameObject buyInGroup;

    public void SetInfo(string icon, string tourneyName, int players, decimal buyInCost, decimal[] prizePerRank, decimal[] expPerRank, bool free) {
        iconSprite.spriteName = icon;
        nameLabel.text = tourneyName;
        playersLabel.text = players.ToString();
        buyInLabel.text = buyInCost.ToString("#,##0");
        // Only as many rank labels are filled as both the labels and the values allow; any extra
        // labels keep their old text.
        for (int i = 0; i < prizeLabels.Length && i < prizePerRank.Length; i++)
            prizeLabels[i].text = prizePerRank[i].ToString("#,##0");
        for (int i = 0; i < expLabels.Length && i < expPerRank.Length; i++)
            expLabels[i].text = expPerRank[i].ToString("#,##0");
        NGUITools.SetActive(freeGroup, free);
        NGUITools.SetActive(buyInGroup, !free);
    }
}
