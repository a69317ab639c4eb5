/*
 * Adds nothing to MonoSingleton; it only gives connectionless popups their own base type.
 */
using UnityEngine;

public class ConnectionlessPopupSingleton<T> : MonoSingleton<T> where T : MonoBehaviour {
}
