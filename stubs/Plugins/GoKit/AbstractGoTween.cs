// Stand-in for GoKit's AbstractGoTween: what Go runs each frame (a tween or a chain of tweens).
using System;

public abstract class AbstractGoTween {
    public bool autoRemoveOnComplete = true;

    internal bool isPlaying;
    Action<AbstractGoTween> onCompleteHandler;

    public void play() {
        isPlaying = true;
        Go.addTween(this);
    }

    public void destroy() {
        isPlaying = false;
        Go.removeTween(this);
    }

    public void setOnCompleteHandler(Action<AbstractGoTween> onComplete) {
        onCompleteHandler = onComplete;
    }

    // Advances by deltaTime; true once finished (the complete handler has then run).
    internal bool update(float deltaTime) {
        if (!advance(deltaTime)) return false;
        if (onCompleteHandler != null) onCompleteHandler(this);
        return true;
    }

    protected abstract bool advance(float deltaTime);
}
