/*
 * When enabled, opens the sale window if one exists, then deactivates itself.
 */
using UnityEngine;

public class SalesTrigger : MonoBehaviour {
    void OnEnable() {
        if (SaleWindowManager.Instance != null) {
            SaleWindowManager.Instance.ShowWindow();
        }
        NGUITools.SetActive(gameObject, false);
    }
}
