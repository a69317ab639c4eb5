// Stands in for the sync of player data with the game's server (not rebuilt): a flush stores the player's state locally.
public class ServerHandler : DefaultHandler<ServerHandler> {
    public void RequestDataFlush(bool immediate) {
        App.Player.SaveState();
    }
}
