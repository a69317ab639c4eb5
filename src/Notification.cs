/*
 * Wraps the data table that NotificationCenter.PostNotification hands to observers.
 */
using System.Collections;

public class Notification {

    public Hashtable data;

    public Notification(Hashtable data) {
        this.data = data;
    }
}
