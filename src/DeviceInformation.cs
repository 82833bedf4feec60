using Plugin.Connectivity;
using Plugin.DeviceInfo;
using System.Threading.Tasks;

namespace CashCalC_Plus
{
    /// <summary>
    /// Thin wrapper over the connectivity and device-info plugins. Every getter catches any plugin
    /// exception and returns "" (or false for connectivity), so callers never see a throw.
    /// </summary>
    sealed class DeviceInformation
    {
        public DeviceInformation()
        {
            // The handler is static and removed before it is added, so the shared static plugin
            // event holds it once and keeps no instance alive.
            CrossConnectivity.Current.ConnectivityChanged -= Current_ConnectivityChanged;
            CrossConnectivity.Current.ConnectivityChanged += Current_ConnectivityChanged;
        }

        private static void Current_ConnectivityChanged(object sender, Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs e)
        {
        }

        internal bool IsConnected()
        {
            try
            {
                // A plugin failure is reported as offline, which makes callers such as the news
                // page show the no-internet alert.
                return CrossConnectivity.Current.IsConnected;
            }
            catch { return false; }
        }

        /// <summary>
        /// Has no await, so it runs synchronously and returns an already-completed task.
        /// </summary>
        internal async Task<bool> IsConnectedasync()
        {
            return IsConnected();
        }

        internal string GetDeviceID()
        {
            try
            {
                // An empty id is still appended to the feed URL by the news page.
                return CrossDeviceInfo.Current.Id;
            }
            catch { return ""; }
        }

        internal string GetDeviceName()
        {
            try
            {
                return CrossDeviceInfo.Current.DeviceName;
            }
            catch { return ""; }
        }

        internal string GetDeviceModel()
        {
            try
            {
                return CrossDeviceInfo.Current.Model;
            }
            catch { return ""; }
        }

        internal string GetDeviceManufacturer()
        {
            try
            {
                return CrossDeviceInfo.Current.Manufacturer;
            }
            catch { return ""; }
        }

        internal string GetDeviceOSVersion()
        {
            try
            {
                return CrossDeviceInfo.Current.Version;
            }
            catch { return ""; }
        }

        internal string GetAppVersion()
        {
            try
            {
                return CrossDeviceInfo.Current.AppVersion;
            }
            catch { return ""; }
        }

        internal string GetAppBuild()
        {
            try
            {
                return CrossDeviceInfo.Current.AppBuild;
            }
            catch { return ""; }
        }
    }
}
