using UnityEngine;

public class UIChangeBetTipInfo : MonoSingleton<UIChangeBetTipInfo> {
    public float showTime = 3f;

    void OnEnable() {
        Refresh();
    }

    public void Refresh() {
        CancelInvoke("Hide");
        Invoke("Hide", showTime);
    }

    private void Hide() {
        NGUITools.SetActive(gameObject, false);
    }
}
