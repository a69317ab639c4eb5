/// <summary>
/// Abstract contract for daily goals: subclasses check availability, read parameters, build task
/// and button text, dispatch actions, update progress, show the goal window and collect rewards.
/// The localization and update methods take the goal by ref, so an implementation may replace the
/// caller's GoalInfo reference. The one concrete check, availableConditions, compares only the
/// player's level with minimumLevel.
/// </summary>
public abstract class DailyGoalHelper {
    public abstract bool isDailyGoalsAvailable();
    public abstract object getParameter(string parameter);
    public abstract string getButtonLocalization(ref GoalInfo goal);
    public abstract string getTaskLocalization(ref GoalInfo goal);
    public abstract void dispatchAction(GoalInfo goal);
    public abstract void dispatchAction(string goalId);
    public abstract void UpdateGoal(ref GoalInfo goal);
    public abstract void showDailyGoalWindow(GoalInfo goalInfo, int index);
    public abstract void collectReward(decimal reward);
    public abstract string getGoalsDefaultString(GoalInfo goalInfo);
    public abstract string getGoalsButtonDefaultString(GoalInfo goalInfo);

    // A goal is offered once the player has reached the level its definition asks for.
    public bool availableConditions(string identifier, decimal minimumLevel) {
        return App.Player.level >= minimumLevel;
    }
}
