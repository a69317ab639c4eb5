// Stands in for the sync of player data with the game's server (not rebuilt): a flush stores the
// player's state locally.
using UnityEngine;

public class ServerHandler : DefaultHandler<ServerHandler> {
    /// <summary>
    /// Flushes the player's properties; immediate or not, they are stored at once.
    /// </summary>
    public void RequestDataFlush(bool immediate) {
        App.Player.SaveState();
        PlayerPrefs.Save();
    }
}
