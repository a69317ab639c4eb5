// Stand-in for EpixEvents' IEventObject: what a listener receives for a dispatched event (the game's listeners read nothing from it).
public interface IEventObject {
}
