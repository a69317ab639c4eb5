/*
 * Static wrapper around an Android Java class. Each method looks up that class's singleton through
 * its static "instance" method, stores it in the shared field, and then calls hide, getTaps or
 * isLocked on it. Only hide returns early on non-Android platforms.
 */
using UnityEngine;

public class LoadingDialogPlugin
{
	/// <summary>
	/// Overwritten by every call, so it holds whichever instance was fetched most recently.
	/// </summary>
	static AndroidJavaObject plugin;

	public static void hide()
    {
        if ( Application.platform != RuntimePlatform.Android )
            return;
        
        AndroidJavaClass cls = new AndroidJavaClass("com.pririto.plugins.LoadingDialogPlugin");

        plugin = cls.CallStatic<AndroidJavaObject>("instance");

        if (plugin == null)
            return;

		plugin.Call("hide");
	}

	public static string getTaps()
	{
		// Returned unchanged when no Java instance exists.
		string tapLogic = "0";
		
		AndroidJavaClass cls = new AndroidJavaClass("com.pririto.plugins.LoadingDialogPlugin");
		
		plugin = cls.CallStatic<AndroidJavaObject>("instance");
		
		if( plugin == null)
			return tapLogic;
		
		tapLogic = plugin.Call<string>("getTaps");
		
		return tapLogic;
	}
    public static bool isLocked()
    {
        AndroidJavaClass cls = new AndroidJavaClass("com.pririto.plugins.LoadingDialogPlugin");

        plugin = cls.CallStatic<AndroidJavaObject>("instance");

        if (plugin != null)
        {
            return plugin.Call<bool>("isLocked");
        }
        else
            return false;                
    }
}
