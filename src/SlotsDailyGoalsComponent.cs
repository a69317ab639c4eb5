/// <summary>
/// App component named "SlotsDailyGoalComponent" that runs on the main thread and does nothing
/// during main-thread initialization.
/// </summary>
public class SlotsDailyGoalsComponent : AppComponent
{
    public SlotsDailyGoalsComponent(string gameName, string gameObjectName) : base(gameName, gameObjectName)
    {
        componentName = "SlotsDailyGoalComponent";
    }

    public override bool RunInMainThread
    {
        get
        {
            return true;
        }
    }

    public override void initializeOnMainThread()
    {
    }
}
