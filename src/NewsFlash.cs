/*
 * Shows a news popup from remote configuration until the player has read it. DataReady reads the
 * message and expiration and shows the popup to players who are not new. MarkAsRead stores the
 * message's hash in the player's stats so the same message is not shown again.
 */
using System;
using com.calneto.general;
using pririto.storage;
using UnityEngine;

public static class NewsFlash
{
    private const string NEWS_FLASH_HASH = "new_flash_hash";

    private static string Message = null;
    private static DateTime Expiration;

    public static void DataReady()
    {
        var data = App.Storage.getKnobs().getNewsFlashConfiguration();
        if (data == null)
        {
            return; //no news flash set
        }

        // Message is set before parsing, so MarkAsRead can still store it when the expiration is
        // unreadable.
        Message = data.getString("message", String.Empty);
        string expiration = data.getString("expiration", String.Empty);
        try
        {
            Expiration = DateTime.Parse(expiration);
        }
        catch (Exception e)
        {
            Debug.LogWarning(e.Message);
            return;
        }

        // Only an expiration later than now shows anything.
        if (Expiration.CompareTo(DateTime.UtcNow) > 0)
        {
            Player p = App.Player;
            if (p.level == 1 && p.experience == 0)
            {
                return; //we're a new player, don't show news
            }

            // A changed message hashes differently, so it shows again.
            if (!p.PLAYER_STATS.ContainsKey(NEWS_FLASH_HASH) || p.PLAYER_STATS[NEWS_FLASH_HASH] != Message.GetHashCode())
            {
                ErrorPopup.ShowErrorPopup("News Flash!", Message, true, false);
            }
        }
    }

    public static void MarkAsRead()
    {
        if (Message != null)
        {
            Player p = App.Player;
            // Remove then Add replaces any earlier hash.
            p.PLAYER_STATS.Remove(NEWS_FLASH_HASH);
            p.PLAYER_STATS.Add(NEWS_FLASH_HASH, Message.GetHashCode());
            p.SaveState();
        }
    }
}
