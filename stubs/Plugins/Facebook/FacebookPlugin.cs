// Stand-in for the Facebook plug-in: nobody is signed in, so the task on offer is always to log in.
using UnityEngine;

public static class FacebookPlugin {
    public static string AvailableTask {
        get { return "task_login"; }
    }

    // Signing in is not available here.
    public static void PerformTask() {
        Debug.Log("FacebookPlugin: sign-in is not available (" + AvailableTask + ")");
    }
}
