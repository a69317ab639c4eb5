// Stand-in for EpixEvents' IEventObject: what a listener receives about a dispatched event.
public interface IEventObject {
    string eventName { get; }
    object data { get; }
}
