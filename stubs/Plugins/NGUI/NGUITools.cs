// Stand-in for NGUI's NGUITools: helpers to activate, add and lay out GameObjects.
using UnityEngine;

public static class NGUITools {
    public static void SetActive(GameObject go, bool state) {
        if (go != null) go.SetActive(state);
    }

    public static void SetActiveSelf(GameObject go, bool state) {
        go.SetActive(state);
    }

    public static void SetActiveChildren(GameObject go, bool state) {
        foreach (Transform child in go.transform) SetActive(child.gameObject, state);
    }

    // A copy of prefab placed under parent at its origin, on the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab) {
        GameObject go = Object.Instantiate(prefab);
        if (go != null && parent != null) {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static void SetLayer(GameObject go, int layer) {
        go.layer = layer;
        foreach (Transform child in go.transform) SetLayer(child.gameObject, layer);
    }

    // The path of go from its root, e.g. "UI Root/Panel/Button".
    public static string GetHierarchy(GameObject go) {
        string path = go.name;
        for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
        return path;
    }
}
