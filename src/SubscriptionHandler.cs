/*
 * Asks the server for the subscription reward. When the reply holds credits, it adds them, saves
 * the player and posts UpdatePlayerStats.
 */
using System;
using System.Collections.Generic;

public class SubscriptionHandler {
    // Asks the server for the subscription's reward and credits it.
    public void ForceCollectWithServer() {
        App.ApiRequester.DoGet("/api/subscription/collect", OnCollected, false, false);
    }

    void OnCollected(string method, Dictionary<string, object> data) {
        object credits;
        // A null reply or one without credits changes nothing.
        if (data == null || !data.TryGetValue("credits", out credits)) {
            return;
        }
        // Convert.ToInt32 throws on a value that is not numeric or does not fit in an int.
        App.Player.AddCredits(Convert.ToInt32(credits));
        App.Player.SaveState();
        NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");
    }
}
