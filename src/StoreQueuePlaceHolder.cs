using UnityEngine;

public class StoreQueuePlaceHolder : MonoBehaviour
{
    void OnEnable()
    {
		if (!StoreViewUI.GetInstance().StoreCameraActive() && OOCFlow.Showing)
	            StoreViewUI.GetInstance().OpenStore();
		else if (!OOCFlow.Showing) // we are done with the out of credits flow - close it
			NGUITools.SetActive(gameObject, false);
    }

    void Update()
    {
		if (!StoreViewUI.GetInstance ().StoreCameraActive ())
			NGUITools.SetActive(gameObject, false);
    }
}
