using UnityEngine;

public class MonoSingletonSelfGenerating<T> : MonoSingleton<T> where T : MonoBehaviour {

    // The live instance, else a new GameObject with a T.
    public static new T Instance {
        get {
            T instance = MonoSingleton<T>.Instance;
            return instance != null ? instance : new GameObject(typeof(T).Name).AddComponent<T>();
        }
    }
}
