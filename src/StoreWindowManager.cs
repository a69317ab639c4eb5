using System.Collections.Generic;
using UnityEngine;

// Shows the store's windows one at a time, each after the one before it is closed.
public class StoreWindowManager : MonoSingletonSelfGenerating<StoreWindowManager> {
    readonly Queue<GameObject> queue = new Queue<GameObject>();
    GameObject current;

    public void Add(GameObject window) {
        queue.Enqueue(window);
        Update();
    }

    void Update() {
        if ((current == null || !current.activeSelf) && queue.Count > 0) {
            current = queue.Dequeue();
            NGUITools.SetActive(current, true);
        }
    }
}
