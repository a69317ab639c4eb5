/*
 * Fills two labels with the VIP level from VipHandler and the player's VIP points; Initialize just
 * calls Refresh.
 */
using UnityEngine;

public class VIPBarDisplay : MonoBehaviour {
    public UILabel vipLevelLabel;
    public UILabel vipPointsLabel;

    public void Initialize() {
        Refresh();
    }

    public void Refresh() {
        vipLevelLabel.text = DefaultHandler<VipHandler>.Instance.GetVIPLevel().ToString();
        vipPointsLabel.text = App.Player.VipPoints.ToString(Game.numberFormatInt);
    }
}
