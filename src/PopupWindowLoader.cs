public static class PopupWindowLoader {
    // Popup priorities for ConnectionlessPopupManager.EnableWindow.
    public static class PopupWindow {
        public const int DAILYGOALS = 119;
    }
}
