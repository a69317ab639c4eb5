using System;
using System.Collections.Generic;

/// <summary>
/// The company's test devices, which get the debug tools. The list ships empty.
/// </summary>
public static class AllowedDevices {

    private static readonly HashSet<string> companyDevices = new HashSet<string>();

    public static bool CompanyDevice() {
        return companyDevices.Contains(Environment.MachineName);
    }
}
