using System.Collections.Generic;
using UnityEngine;

// Shows the store's windows one at a time, each after the one before it is closed.
public class StoreWindowManager : MonoSingletonSelfGenerating<StoreWindowManager> {
    readonly Queue<GameObject> queue = new Queue<GameObject>();
    GameObject current;

    public void Add(GameObject window) {
        if (window == null) {
            return;
        }
        if (current == null || !current.activeSelf) {
            Show(window);
        } else {
            queue.Enqueue(window);
        }
    }

    void Update() {
        if ((current == null || !current.activeSelf) && queue.Count > 0) {
            Show(queue.Dequeue());
        }
    }

    void Show(GameObject window) {
        current = window;
        NGUITools.SetActive(window, true);
    }
}
