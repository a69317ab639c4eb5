/*
 * A Unity component whose only state is a private flag initialized false.
 */
using UnityEngine;

public class FreeSpinPrefab : MonoBehaviour
{		
	bool preInitialize = false;	
}
