using System;
using System.Collections.Generic;
using UnityEngine;

public class ConnectionlessPopupManager {

    public static class WindowMask {
        public const int DailyBonus = 120;
    }

    private static Dictionary<Type, Component> windows = new Dictionary<Type, Component>();

    // Shows the window at once: no popup queue is kept, so priority and respectMonolith order nothing.
    public static void EnableWindow<T>(int priority = 0, bool respectMonolith = false) where T : Component {
        T window = GetWindow<T>();
        if (window == null) {
            Debug.LogWarning("ConnectionlessPopupManager: no window " + typeof(T).Name);
            return;
        }
        window.gameObject.SetActive(true);
    }

    // The window already found (it may be inactive now), else one in the scene, else a clone of the
    // prefab registered in Resources under the type's name.
    public static T GetWindow<T>() where T : Component {
        Component known;
        if (windows.TryGetValue(typeof(T), out known) && known) {
            return (T)known;
        }
        T window = UnityEngine.Object.FindObjectOfType<T>();
        if (window == null) {
            GameObject prefab = Resources.Load<GameObject>(typeof(T).Name);
            if (prefab != null) {
                window = UnityEngine.Object.Instantiate(prefab).GetComponent<T>();
            }
        }
        windows[typeof(T)] = window;
        return window;
    }
}
