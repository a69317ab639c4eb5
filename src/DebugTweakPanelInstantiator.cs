/*
 * On start, adds the debug tweak panel prefab as a child unless a stored flag says not to.
 * DontShow writes that flag, which takes effect at the next Start.
 */
using UnityEngine;

public class DebugTweakPanelInstantiator : MonoBehaviour {
    private const string DONT_SHOW_KEY = "debug_tweak_panel_dont_show";

    public GameObject debugTweakPanelPrefab;

    void Start() {
        if (PlayerPrefs.GetInt(DONT_SHOW_KEY, 0) == 0) {
            NGUITools.AddChild(gameObject, debugTweakPanelPrefab);
        }
    }

    public void DontShow(bool dontShow) {
        PlayerPrefs.SetInt(DONT_SHOW_KEY, dontShow ? 1 : 0);
        PlayerPrefs.Save();
    }
}
