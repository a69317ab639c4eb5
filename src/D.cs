using UnityEngine;

/// <summary>
/// Client error log.
/// </summary>
public static class D {
    /// <summary>
    /// Logs an error under code and category; the message is the parts joined.
    /// </summary>
    public static void LogClientError(string code, string category, Object context, params string[] parts) {
        Debug.LogError("[" + code + "/" + category + "] " + string.Concat(parts), context);
    }
}
