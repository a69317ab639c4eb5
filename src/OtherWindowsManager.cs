// Lets a window open at once by clearing the queue of windows waiting to be shown.
public class OtherWindowsManager : DefaultHandler<OtherWindowsManager> {
    public void ClearQueueAndDisableCurrentWindow() {
        WindowsManager.Instance.ClearQueueAndDisableCurrentWindow();
    }
}
