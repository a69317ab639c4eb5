/*
 * Toggles the duplicate stat view and, when it is shown with refresh, writes the player's credits
 * into its label.
 */
using UnityEngine;

public class StatViewReplicator : MonoBehaviour {
    public GameObject StatViewDuplicateParent;
    [SerializeField] private UILabel creditsLabel;

    public void SetStatViewActive(bool active, bool refresh = true) {
        NGUITools.SetActive(StatViewDuplicateParent, active);
        if (active && refresh) {
            creditsLabel.text = App.Player.credits.ToString(Game.numberFormatInt);
        }
    }
}
