using System.Collections.Generic;
using UnityEngine;

// Shows queued windows one at a time: the next one opens once the current one is closed.
public class WindowsManager : MonoSingletonSelfGenerating<WindowsManager> {
    private readonly List<GameObject> queue = new List<GameObject>();
    private GameObject current;

    public void AddToQueue(GameObject window) {
        queue.Add(window);
        ShowNext();
    }

    public void ClearQueueAndDisableCurrentWindow() {
        queue.Clear();
        NGUITools.SetActive(current, false);
        current = null;
    }

    private void Update() {
        ShowNext();
    }

    private void ShowNext() {
        if (current && current.activeInHierarchy)
            return;
        current = null;
        while (current == null && queue.Count > 0) {
            GameObject next = queue[0];
            queue.RemoveAt(0);
            if (next) {
                current = next;
                NGUITools.SetActive(next, true);
            }
        }
    }
}
