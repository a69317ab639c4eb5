/// <summary>
/// Subclasses define goals in LoadDefinition and register each one through AddGoal with the daily
/// goals manager.
/// </summary>
public abstract class GoalSet {
    public abstract void LoadDefinition();

    protected void AddGoal(GoalInfo goal) {
        MonoSingletonSelfGenerating<DailyGoalsManager>.Instance.AddGoal(goal);
    }
}
