/*
 * Watches the system's Wi-Fi adapters through a DeviceWatcher with the Wi-Fi adapter selector, and
 * reports adapters that appear or disappear after startup through USBStatusChanged. Every Added
 * call records the adapter's id and name. Additions raise Connected only once the first
 * enumeration has completed. Removals look the name up by id, because the removal update carries
 * no name, and raise Disconnected only for ids recorded earlier. Handlers subscribe before Start
 * so that no event is missed.
 */
using System;
using System.Collections.Generic;
using Windows.Devices.Enumeration;
using Windows.Devices.WiFi;

namespace WLAN_Access_Point.USBWatcher
{
    public enum DeviceStatus
    {
        Connected,
        Disconnected
    }

    public class USBDeviceStatusChangedEventArgs : EventArgs
    {
        public USBDeviceStatusChangedEventArgs(String deviceName, DeviceStatus deviceStatus)
        {
            DeviceName = deviceName;
            DeviceStatus = deviceStatus;
        }

        public String DeviceName { get; }
        public DeviceStatus DeviceStatus { get; }
    }

    public class USBWifiWatcher
    {
        private readonly DeviceWatcher watcher = DeviceInformation.CreateWatcher(WiFiAdapter.GetDeviceSelector());
        /// <summary>
        /// Maps each device id to its name and is filled for every addition, including those from
        /// the first enumeration, so later removals can report a name.
        /// </summary>
        private readonly Dictionary<String, String> deviceNames = new Dictionary<String, String>();
        private bool enumerationCompleted;

        public event EventHandler<USBDeviceStatusChangedEventArgs> USBStatusChanged;

        public USBWifiWatcher()
        {
            watcher.Added += Watcher_Added;
            watcher.Removed += Watcher_Removed;
            watcher.EnumerationCompleted += (sender, args) => enumerationCompleted = true;
            // Without an Updated handler the watcher reports no changes after the first enumeration.
            watcher.Updated += (sender, args) => { };
        }

        public void Start()
        {
            watcher.Start();
        }

        private void Watcher_Added(DeviceWatcher sender, DeviceInformation args)
        {
            // A repeated id overwrites the stored name instead of throwing.
            deviceNames[args.Id] = args.Name;

            // Adapters found by the first enumeration were already there: not a change.
            if (enumerationCompleted)
                USBStatusChanged?.Invoke(this, new USBDeviceStatusChangedEventArgs(args.Name, DeviceStatus.Connected));
        }

        private void Watcher_Removed(DeviceWatcher sender, DeviceInformationUpdate args)
        {
            // An id that was never added is ignored, so no Disconnected event is raised without a
            // known name.
            if (deviceNames.Remove(args.Id, out var name))
                USBStatusChanged?.Invoke(this, new USBDeviceStatusChangedEventArgs(name, DeviceStatus.Disconnected));
        }
    }
}
