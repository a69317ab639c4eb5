using UnityEngine;

// The tip shown after the bet changes: it shows the new bet and hides itself showTime seconds after the last change.
public class UIChangeBetTipInfo : MonoSingleton<UIChangeBetTipInfo> {
    public UILabel betLabel;
    public float showTime = 3f;

    void OnEnable() {
        Refresh();
    }

    public void Refresh() {
        betLabel.text = SlotsEngine.Instance.machine.currentPlayPrice.ToString(Game.numberFormatInt);
        CancelInvoke("Hide");
        Invoke("Hide", showTime);
    }

    private void Hide() {
        NGUITools.SetActive(gameObject, false);
    }
}
