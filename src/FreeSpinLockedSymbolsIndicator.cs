/*
 * An empty MonoBehaviour that marks the free spin locked symbols indicator.
 */
using UnityEngine;

public class FreeSpinLockedSymbolsIndicator : MonoBehaviour {
}
