/*
 * Exposes one Inspector-assigned Transform, named as the midpoint for flying stars.
 */
using UnityEngine;

public class FreeSpinFlyingStarsPanel : MonoBehaviour
{
	public Transform flyingStarMidPoint;
}
