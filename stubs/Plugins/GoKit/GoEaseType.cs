// Stand-in for GoKit's GoEaseType: the easing curves a tween can follow.
public enum GoEaseType {
    Linear,
    QuadIn,
    QuadOut,
    QuadInOut,
}
