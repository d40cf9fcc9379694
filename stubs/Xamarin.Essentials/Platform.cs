// Stand-in for Xamarin.Essentials on the stand-in phone (stubs/Host): the package that NuGet serves is
// a reference build whose members throw, so the host runs on this one, with the same namespaces, types
// and signatures for what the app calls. The device's state lives in memory for the run.
using System.Collections.Concurrent;

namespace Xamarin.Essentials
{
    /// <summary>
    /// What the host sets up when it starts a phone.
    /// </summary>
    public static class Platform
    {
        /// <summary>
        /// A new phone: the app's details, its data folder, no preferences, the Internet on.
        /// </summary>
        public static void Init(string appName, string packageName, string appDataDirectory)
        {
            AppInfo.Name = appName;
            AppInfo.PackageName = packageName;
            FileSystem.AppDataDirectory = appDataDirectory;
            Preferences.Values.Clear();
            Connectivity.Reset();
        }

        public static void SetNetworkAccess(NetworkAccess networkAccess)
        {
            Connectivity.Change(networkAccess);
        }
    }

    public static class AppInfo
    {
        public static string Name { get; internal set; }
        public static string PackageName { get; internal set; }
    }

    public static class FileSystem
    {
        public static string AppDataDirectory { get; internal set; }
    }

    public static class Preferences
    {
        internal static readonly ConcurrentDictionary<string, object> Values = new ConcurrentDictionary<string, object>();

        public static bool Get(string key, bool defaultValue) =>
            Values.TryGetValue(key, out var value) ? (bool) value : defaultValue;

        public static string Get(string key, string defaultValue) =>
            Values.TryGetValue(key, out var value) ? (string) value : defaultValue;

        public static void Set(string key, bool value) => Values[key] = value;

        public static void Set(string key, string value) => Values[key] = value;
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;
    }

    public struct DevicePlatform
    {
        private readonly string _name;

        private DevicePlatform(string name)
        {
            _name = name;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left._name == right._name;

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !(left == right);

        public override bool Equals(object obj) => obj is DevicePlatform other && this == other;

        public override int GetHashCode() => _name?.GetHashCode() ?? 0;

        public override string ToString() => _name;
    }
}
