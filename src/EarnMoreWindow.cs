/// <summary>
/// Remembers why the earn-more window was opened; only SetContext can change it.
/// </summary>
public static class EarnMoreWindow {
    public enum Context {
        OutOfCredits
    }

    public static Context CurrentContext { get; private set; }

    public static void SetContext(Context context) {
        CurrentContext = context;
    }
}
