// Stand-in for the local-notifications plug-in: notifications are recorded in a list, not shown.
using System;
using System.Collections.Generic;
using pririto.plugins;

public static class LocalNotificationsPlugin {
    public class Notification {
        public NotificationType type;
        public DateTime fireDate;
        public Enum repeatInterval;
        public string title;
        public string message;
        public Dictionary<string, object> userInfo;
    }

    public static readonly List<Notification> posted = new List<Notification>();

    public static void PostNotification(NotificationType type, DateTime fireDate, string message, Dictionary<string, object> userInfo) {
        PostNotification(type, fireDate, null, null, message, userInfo);
    }

    // repeatInterval is the game's NotificationInterval value (null for a one-time notification).
    public static void PostNotification(NotificationType type, DateTime fireDate, Enum repeatInterval, string title, string message, Dictionary<string, object> userInfo) {
        posted.Add(new Notification { type = type, fireDate = fireDate, repeatInterval = repeatInterval, title = title, message = message, userInfo = userInfo });
    }

    public static void KillNotification(NotificationType type) {
        posted.RemoveAll(n => n.type == type);
    }
}
