/*
 * An empty MonoBehaviour that marks the daily goals popup in a scene.
 */
using UnityEngine;

public class DailyGoalsPopup : MonoBehaviour {
}
