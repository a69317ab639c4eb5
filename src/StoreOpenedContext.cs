/// <summary>
/// Store opening context; StoreViewUI.ShowOutOfCredits records OUT_OF_CREDITS.
/// </summary>
public enum StoreOpenedContext {
    NONE,
    OUT_OF_CREDITS
}
