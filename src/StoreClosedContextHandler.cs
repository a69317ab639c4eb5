using UnityEngine;

/// <summary>
/// This class is used so as to prevent, for example, the Ads popup code from linking with the Store code through StoreController.OnStoreClose.
/// </summary>
public class StoreClosedContextHandler : MonoSingleton<StoreClosedContextHandler> {

	public StoreOpenedContext Context;

	// Use this for initialization
	void Awake () 
	{
		NotificationCenter.DefaultCenter.AddObserver( this, "OnStoreClose" );
	}

	void OnLevelWasLoaded()
	{
		NotificationCenter.DefaultCenter.AddObserver( this, "OnStoreClose" );
	}

	void OnStoreClose()
	{
		if( StoreController.LogDebug )
			Debug.LogWarning("StoreClosedContextManager.OnStoreClose() ~~ Context:" + Context.ToString() );

		if( Context == StoreOpenedContext.OUT_OF_CREDITS && !AdsWrapper.IsPurchaser() )
		{
			EarnMoreWindow.SetContext( EarnMoreWindow.Context.OutOfCredits );
			ConnectionlessPopupManager.EnableWindow<WatchVideosPopupStandalone>( EnumConnectionlessDialog.WatchVideosForCredits, true );
		}

		Context = StoreOpenedContext.NONE;
	}
}
