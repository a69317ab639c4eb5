using System;

// The game's clock: the system time moved by a debug offset of Days.
public static class DateTimeCheat {
    public static double Days = 0;

    public static DateTime Now {
        get { return DateTime.Now.AddDays(Days); }
    }

    public static DateTime UtcNow {
        get { return DateTime.UtcNow.AddDays(Days); }
    }
}
