using System;
using System.Globalization;

// Short display of large amounts with a metric suffix, e.g. 2,500,000 as "2.5M".
public static class MetricSystem {

    private static readonly string[] suffixes = { string.Empty, "K", "M", "B", "T", "Q" };

    // amount shown in full when it has at most plainDigits integer digits, else divided by the
    // largest power of a thousand that leaves at least 1 and suffixed; the shown number keeps
    // about significantDigits digits, with minDecimals to maxDecimals decimals (cut, not rounded up).
    public static string ConvertCurrencyToMetric(decimal amount, int significantDigits, int minDecimals, int maxDecimals, int plainDigits) {
        string[] split = Split(amount, significantDigits, minDecimals, maxDecimals, plainDigits);
        return split[0] + split[1];
    }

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
        int decimals = Math.Max(minDecimals, Math.Min(maxDecimals, significantDigits - (digits - 3 * step)));
        decimal shown = Math.Round(amount / (decimal)Math.Pow(1000, step), decimals, MidpointRounding.ToZero);
        string format = "0" + (decimals > 0 ? "." + new string('0', minDecimals) + new string('#', decimals - minDecimals) : string.Empty);
        return new string[] { shown.ToString(format, CultureInfo.InvariantCulture), suffixes[step] };
    }
}
