using UnityEngine;

public class StoreRootOnDemand : MonoBehaviour {
    const string PrefabPath = "StoreRoot";

    static StoreRootOnDemand instance;

    // The store root in the scene, else a clone of the store root prefab registered in Resources; null when there is none.
    public static StoreRootOnDemand Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<StoreRootOnDemand>();
            }
            if (instance == null) {
                GameObject prefab = Resources.Load<GameObject>(PrefabPath);
                if (prefab != null) {
                    instance = Instantiate(prefab).GetComponent<StoreRootOnDemand>();
                }
            }
            return instance;
        }
    }
}
