/// <summary>
/// Notification repeat intervals, with WEEKLY as the one value.
/// </summary>
public enum NotificationInterval {
    WEEKLY
}
