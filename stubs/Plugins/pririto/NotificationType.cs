// Stand-in for the pririto notifications plug-in's NotificationType: the kinds of local notification.
namespace pririto.plugins {
    public enum NotificationType {
        GENERAL,
        VIP_FRIDAY,
    }
}
