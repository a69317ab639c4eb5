/*
 * An empty MonoBehaviour, attachable to a GameObject as a component.
 */
using UnityEngine;

public class WatchVideosPopupStandalone : MonoBehaviour {
}
