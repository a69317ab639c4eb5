// Stand-in for the device-id plug-in: the client version is the application's own version unless the host set one.
using UnityEngine;

public static class DeviceIdPlugin {
    // Host API: the version the device reports ("major.minor.patch"); null reports the application's version.
    public static string clientVersion;

    public static string GetClientVersion() {
        return string.IsNullOrEmpty(clientVersion) ? Application.version : clientVersion;
    }
}
