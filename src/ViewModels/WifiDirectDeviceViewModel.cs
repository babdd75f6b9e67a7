/*
 * An immutable view entry that pairs a connected Wi-Fi Direct device with the remote host name
 * shown for it.
 */
using System;
using Windows.Devices.WiFiDirect;

namespace WLAN_Access_Point.ViewModels
{
    class WifiDirectDeviceViewModel
    {
        public WifiDirectDeviceViewModel(WiFiDirectDevice wifiDirectDevice, String remoteHostName)
        {
            WifiDirectDevice = wifiDirectDevice;
            RemoteHostName = remoteHostName;
        }

        public WiFiDirectDevice WifiDirectDevice { get; }
        public String RemoteHostName { get; }
    }
}
