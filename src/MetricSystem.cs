using System;
using System.Globalization;

/// <summary>
/// Short display of large amounts with a metric suffix, e.g. 2,500,000 as "2.5M".
/// </summary>
public static class MetricSystem {

    private static readonly string[] suffixes = { string.Empty, "K", "M", "B", "T", "Q" };

    /// <summary>
    /// amount shown in full when it has at most plainDigits integer digits, else divided by the
    /// largest power of a thousand that leaves at least 1 and suffixed; the shown number keeps
    /// about significantDigits digits, with minDecimals to maxDecimals decimals (cut, not rounded up).
    /// </summary>
    public static string ConvertCurrencyToMetric(decimal amount, int significantDigits, int minDecimals, int maxDecimals, int plainDigits) {
        string[] split = Split(amount, significantDigits, minDecimals, maxDecimals, plainDigits);
        return split[0] + split[1];
    }

    /// <summary>
    /// The number and the suffix apart, e.g. { "2.5", "M" }.
    /// </summary>
    public static string[] GetSplitConversion(float amount) {
        return Split((decimal)amount, 3, 0, 1, 3);
    }

    private static string[] Split(decimal amount, int significantDigits, int minDecimals, int maxDecimals, int plainDigits) {
        decimal whole = Math.Truncate(Math.Abs(amount));
        int digits = whole == 0 ? 1 : whole.ToString(CultureInfo.InvariantCulture).Length;
        int step = 0;
        if (digits > plainDigits) {
            step = Math.Min((digits - 1) / 3, suffixes.Length - 1);
        }
        decimal shown = amount;
        for (int i = 0; i < step; i++) {
            shown /= 1000m;
        }
        int decimals = Math.Max(minDecimals, Math.Min(maxDecimals, significantDigits - (digits - 3 * step)));
        decimal scale = 1;
        for (int i = 0; i < decimals; i++) {
            scale *= 10;
        }
        shown = Math.Truncate(shown * scale) / scale;
        string format = "0" + (decimals > 0 ? "." + new string('0', minDecimals) + new string('#', decimals - minDecimals) : string.Empty);
        return new string[] { shown.ToString(format, CultureInfo.InvariantCulture), suffixes[step] };
    }
}
