/*
 * Posts two local notifications, at ten and at twenty seconds from now in UTC. Each carries its
 * code under "notification_type" in the data handed to the plugin. The messages are localized with
 * English fallbacks, and the tournament one fills in first place and five minutes.
 */
using System;
using System.Collections.Generic;
using pririto.plugins;

// QA: schedules each kind of local notification the game sends, a few seconds apart.
public static class ScheduleNotificationManager {
    public static void ScheduleHackedNotifications() {
        DateTime now = DateTime.UtcNow;
        Post(NotificationType.GENERAL, now.AddSeconds(10), string.Format(Localization.Localize("LN_TOURNAMENT_REMINDER", "WAIT! You are {0} with {1} min left in the Tournament!"), Ordinal.GetOrdinalFormat(1), 5), "18");
        Post(NotificationType.VIP_FRIDAY, now.AddSeconds(20), Localization.Localize("NM2_DAILY_4", "Your VIP GIFT is here! Thanks for playing!"), "4");
    }

    private static void Post(NotificationType type, DateTime fireDate, string message, string notificationType) {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("notification_type", notificationType);
        LocalNotificationsPlugin.PostNotification(type, fireDate, message, data);
    }
}
