/*
 * On an NGUI click message, starts free spins through the FreeSpinUI singleton.
 */
using UnityEngine;

public class FreeSpinSpinEmButton : MonoBehaviour
{
	void OnClick()
	{
		FreeSpinUI.Instance.OnStartFreeSpinPressed();
	}
}
