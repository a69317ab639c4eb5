/*
 * Exposes a Transform, set in the inspector, that marks a sprite position.
 */
using UnityEngine;

public class CurrencyStatView : MonoBehaviour {
    public Transform spritePosition;
}
