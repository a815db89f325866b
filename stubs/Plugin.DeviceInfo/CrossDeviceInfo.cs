// Stand-in for Plugin.DeviceInfo (not served by NuGet here): answers from the machine it runs on.
using System;
using System.Runtime.InteropServices;

namespace Plugin.DeviceInfo
{
    public class DeviceInfoImplementation
    {
        public string Version => Environment.OSVersion.Version.ToString();
        public string Manufacturer => RuntimeInformation.OSDescription.Split(' ')[0];
        public string Model => RuntimeInformation.OSArchitecture.ToString();
    }

    public static class CrossDeviceInfo
    {
        public static DeviceInfoImplementation Current { get; } = new DeviceInfoImplementation();
    }
}
