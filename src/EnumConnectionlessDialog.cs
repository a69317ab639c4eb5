// Dialog priorities for ConnectionlessPopupManager.EnableWindow.
public static class EnumConnectionlessDialog {
    public const int WatchVideosForCredits = 128;
}
