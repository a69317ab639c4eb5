using System;
using System.Collections.Generic;

// The company's test devices, which get the debug tools. The list ships empty.
public static class AllowedDevices {

    private static readonly HashSet<string> companyDevices = new HashSet<string>();

    public static bool CompanyDevice() {
        return companyDevices.Contains(Environment.MachineName);
    }
}
