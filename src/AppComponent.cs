// A part of the app that is set up for one game.
public abstract class AppComponent {
    protected readonly string gameName;
    protected readonly string gameObjectName;
    protected string componentName;

    protected AppComponent(string gameName, string gameObjectName) {
        this.gameName = gameName;
        this.gameObjectName = gameObjectName;
    }

    public abstract bool RunInMainThread { get; }

    public abstract void initializeOnMainThread();
}
