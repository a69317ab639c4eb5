// Stand-in for the Facebook plug-in: nobody is signed in, so the task on offer is always to log in.
using System.Collections.Generic;
using UnityEngine;

public static class FacebookPlugin {
    // The tasks asked of the plug-in, in order.
    public static readonly List<string> Performed = new List<string>();

    public static string AvailableTask {
        get { return "task_login"; }
    }

    // Signing in is not available here: the task is recorded.
    public static void PerformTask() {
        Performed.Add(AvailableTask);
        Debug.Log("FacebookPlugin: sign-in is not available (" + AvailableTask + ")");
    }
}
