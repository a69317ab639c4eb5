/*
 * An empty ScriptableObject type whose instances hold no fields or behaviour.
 */
using UnityEngine;

public class MachineSoundSet : ScriptableObject {
}
