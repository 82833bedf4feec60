// Stand-in for Plugin.DeviceInfo (not on NuGet): this machine's details, and the app's version
// from the ApplicationVersion metadata and Version that src's project file sets.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace Plugin.DeviceInfo
{
    public class DeviceInfoImplementation
    {
        static string ReadFile(string path, string fallback) =>
            File.Exists(path) ? File.ReadAllText(path).Trim() : fallback;

        static Assembly App => AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a =>
            a.GetCustomAttributes<AssemblyMetadataAttribute>().Any(m => m.Key == "ApplicationVersion"));

        /// <summary>A stable id of this machine: a hash of its machine-id, else of its name.</summary>
        public string Id => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(
            ReadFile("/etc/machine-id", Environment.MachineName)))).Substring(0, 16).ToLowerInvariant();

        public string DeviceName => Environment.MachineName;

        public string Model => ReadFile("/sys/devices/virtual/dmi/id/product_name", RuntimeInformation.OSArchitecture.ToString());

        public string Manufacturer => ReadFile("/sys/devices/virtual/dmi/id/sys_vendor", RuntimeInformation.OSDescription);

        public string Version => Environment.OSVersion.VersionString;

        public string AppVersion => App?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion.Split('+')[0] ?? "";

        public string AppBuild => App?.GetCustomAttributes<AssemblyMetadataAttribute>().First(m => m.Key == "ApplicationVersion").Value ?? "";
    }

    public static class CrossDeviceInfo
    {
        public static DeviceInfoImplementation Current { get; } = new DeviceInfoImplementation();
    }
}
