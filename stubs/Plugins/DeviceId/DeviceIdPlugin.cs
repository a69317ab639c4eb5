// Stand-in for the device-id plug-in: the client version is the application's own version.
using UnityEngine;

public static class DeviceIdPlugin {
    public static string GetClientVersion() {
        return Application.version;
    }
}
