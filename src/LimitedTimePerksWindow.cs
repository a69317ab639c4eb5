using UnityEngine;

public class LimitedTimePerksWindow : MonoBehaviour {
}
