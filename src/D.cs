/*
 * Logs a client error as "[code/category]" followed by all parts joined together.
 */
using UnityEngine;

public static class D {
    public static void LogClientError(string code, string category, Object context, params string[] parts) {
        Debug.LogError("[" + code + "/" + category + "] " + string.Concat(parts), context);
    }
}
