/*
 * Binds a Wi-Fi Direct hotspot manager to a WPF view. SSID and passphrase live in the manager
 * itself and are saved and compared through WifiConfig, while hotspot events are mirrored into
 * AccessPointRunning, a message log and a connected-device list. The constructor wires commands
 * and events, loads saved settings or defaults, starts the USB watcher and may start the hotspot.
 * USB connect and disconnect events can start or stop the hotspot automatically. Every named
 * property change also refreshes CanExecute on all three commands, so those commands must exist
 * before any property is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Data;
using WLAN_Access_Point.AccessPoint;
using WLAN_Access_Point.Commands;
using WLAN_Access_Point.Config;
using WLAN_Access_Point.Logger;
using WLAN_Access_Point.USBWatcher;

namespace WLAN_Access_Point.ViewModels
{
    class AccessPointViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private readonly WiFiDirectHotspotManager AccessPoint = new WiFiDirectHotspotManager();

        public ObservableCollection<WifiDirectDeviceViewModel> ConnectedDevices { get; } = new ObservableCollection<WifiDirectDeviceViewModel>();
        public ObservableCollection<MessageViewModel> Messages { get; } = new ObservableCollection<MessageViewModel>();

        /// <summary>
        /// These locks are registered with BindingOperations so that event handlers on other
        /// threads can change the bound collections while holding them.
        /// </summary>
        private readonly object DevicesLock = new object();
        private readonly object MessagesLock = new object();

        private bool bAccessPointStarted;
        private string sPasswordStatus;
        private bool bEnableDelay;

        private WifiConfig OldConfig;
        private USBWifiWatcher USBWatcher;

        public AccessPointViewModel(bool AutoStart = false)
        {
            StartCommand = new RelayCommand(StartAccessPoint, StartAccessPointCanExecute);
            SaveSettingsCommand = new RelayCommand(SaveSettings, () => SettingsChanged);


            AccessPoint.DeviceConnected += AccessPoint_DeviceConnected;
            AccessPoint.DeviceDisconnected += AccessPoint_DeviceDisconnected;
            AccessPoint.AdvertisementStarted += AccessPoint_AdvertisementStarted;
            AccessPoint.AdvertisementAborted += AccessPoint_AdvertisementAborted;
            AccessPoint.AdvertisementStopped += AccessPoint_AdvertisementStopped;
            AccessPoint.AsyncException += AccessPoint_AsyncException;

            StopCommand = new RelayCommand(StopAccessPoint, () => AccessPointRunning);

            BindingOperations.EnableCollectionSynchronization(ConnectedDevices, DevicesLock);
            BindingOperations.EnableCollectionSynchronization(Messages, MessagesLock);

            // ReadConfig may return null, which is replaced with a default WifiConfig further
            // down.
            OldConfig = WifiConfig.ReadConfig();

            USBWatcher = new USBWifiWatcher();
            USBWatcher.USBStatusChanged += USBWatcher_USBStatusChanged;

            USBWatcher.Start();

            if (OldConfig is null)
                OldConfig = new WifiConfig();

            SSID = OldConfig.SSID;
            Password = OldConfig.Password;
            EnableDelay = OldConfig.EnableDelay;

            // With EnableDelay the hotspot waits 30 seconds, but Start only waits when
            // EnableAutoStart is also on; otherwise it starts at once.
            if (AutoStart)
                Start(EnableDelay ? 30 : 0);
        }

        private void USBWatcher_USBStatusChanged(object sender, USBDeviceStatusChangedEventArgs e)
        {
            LogMessage($"Device ({e.DeviceName}) status changed: {e.DeviceStatus}", MessageType.Info);

            // A newly connected device triggers a start 5 seconds later when autostart is enabled
            // and the hotspot is idle. A disconnect stops a running hotspot whatever the autostart
            // setting.
            if (EnableAutoStart && e.DeviceStatus == DeviceStatus.Connected && !AccessPointRunning)
            {
                LogMessage($"Autostart wifi...", MessageType.Info);
                Start(5);
            }
            else if (e.DeviceStatus == DeviceStatus.Disconnected && AccessPointRunning)
            {
                StopAccessPoint();
            }
        }

        private void RaisePropertyChanged([CallerMemberName] String PropertyName = null)
        {
            // A null name raises nothing, not even the CanExecute refresh.
            if (!(PropertyName is null))
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));

                //Invoke CanExecute-ChangedEventHandler
                StartCommand.RaiseCanExecuteChanged();
                StopCommand.RaiseCanExecuteChanged();
                SaveSettingsCommand.RaiseCanExecuteChanged();
            }
        }

        private bool SetProperty<T>(ref T Property, T value, [CallerMemberName] String PropertyName = null)
        {
            // Comparison is null-safe, and an unchanged value returns false without raising any
            // notification.
            if (Property is null ? value is null : Property.Equals(value))
            {
                return false;
            }

            Property = value;
            RaisePropertyChanged(PropertyName);

            return true;
        }

        public String SSID
        {
            // The value has no backing field here, so the setter raises a notification even when
            // the value is unchanged.
            get => AccessPoint.Ssid;
            set
            {
                AccessPoint.Ssid = value;
                RaisePropertyChanged();
            }
        }

        public bool EnableAutoStart
        {
            get => AutoStart.Enabled;
            set
            {
                // Enabling autostart first saves the current settings so they are available on the
                // next start; disabling saves nothing.
                if (value) //on enable
                    SaveSettings();

                AutoStart.Enabled = value;
                RaisePropertyChanged();
            }
        }

        public bool EnableDelay
        {
            get => bEnableDelay;
            set => SetProperty(ref bEnableDelay, value);
        }

        public String PasswordStatus
        {
            get => sPasswordStatus;
            private set => SetProperty(ref sPasswordStatus, value);
        }

        public String Password
        {
            get => AccessPoint.Passphrase;
            set
            {
                AccessPoint.Passphrase = value;
                // For example, "" gives "Enter a passphrase", "abc" gives the 8-character message,
                // and "abcdefgh" clears the status.
                PasswordStatus = String.IsNullOrEmpty(value) ? "Enter a passphrase" :
                    value.Length < 8 ? "The passphrase needs at least 8 characters" : String.Empty;
                RaisePropertyChanged();
            }
        }

        public bool AccessPointRunning
        {
            get => bAccessPointStarted;
            private set => SetProperty(ref bAccessPointStarted, value);
        }

        public bool SettingsChanged
        {
            // A null saved SSID or Password counts as changed, because ?.Equals then yields null,
            // which is not true.
            get => !(OldConfig.SSID?.Equals(SSID) == true &&
                   OldConfig.Password?.Equals(Password) == true &&
                   OldConfig.EnableDelay == EnableDelay);
        }

        public RelayCommand SaveSettingsCommand { get; }
        public RelayCommand StartCommand { get; }
        public RelayCommand StopCommand { get; }

        public void SaveSettings()
        {
            // Replacing OldConfig with the current values makes SettingsChanged false, which is
            // then announced to disable the save command.
            OldConfig = new WifiConfig
            {
                SSID = this.SSID,
                Password = Password,
                EnableDelay = EnableDelay
            };

            WifiConfig.WriteConfig(OldConfig);
            RaisePropertyChanged(nameof(SettingsChanged));
        }

        private void AccessPoint_AsyncException(object sender, String e)
        {
            EventLogger.WriteEntry(e, MessageType.Error);
        }

        private async Task Start(int delay = 0)
        {
            if (EnableAutoStart && delay > 0)
            {
                LogMessage($"Delay accesspoint for {delay} seconds", MessageType.Info);
                // For example, delay 30 becomes a TimeSpan of 0 h 0 min 30 s.
                await Task.Delay(new TimeSpan(0, 0, delay));
            }

            // The start conditions are checked again after the wait because settings or the
            // running state may have changed meanwhile.
            if (StartAccessPointCanExecute())
                StartAccessPoint();
        }

        private void LogMessage(String Message, MessageType MessageType = MessageType.Info)
        {
            EventLogger.WriteEntry(Message, MessageType);
            // The same lock that was registered for collection synchronization guards the add.
            lock (MessagesLock)
                Messages.Add(new MessageViewModel(Message, MessageType));
        }

        private void AccessPoint_AdvertisementStopped(object sender, String e)
        {
            AccessPointRunning = false;
            LogMessage(e, MessageType.Info);

            // These explicit refreshes also cover the case where AccessPointRunning was already
            // false, when SetProperty raises nothing.
            StartCommand.RaiseCanExecuteChanged();
            StopCommand.RaiseCanExecuteChanged();
        }

        private void AccessPoint_AdvertisementAborted(object sender, String e)
        {
            AccessPointRunning = false;
            LogMessage(e, MessageType.Error);

            StartCommand.RaiseCanExecuteChanged();
            StopCommand.RaiseCanExecuteChanged();
        }

        private void AccessPoint_AdvertisementStarted(object sender, String e)
        {
            AccessPointRunning = true;
            LogMessage(e);

            StartCommand.RaiseCanExecuteChanged();
            StopCommand.RaiseCanExecuteChanged();
        }

        private bool StartAccessPointCanExecute()
        {
            // Uses the same passphrase rules as PasswordStatus and also requires that the hotspot
            // is not running.
            return !String.IsNullOrEmpty(SSID) &&
                    !String.IsNullOrEmpty(Password) &&
                    !(Password.Length < 8) &&
                    !AccessPointRunning;
        }

        private void AccessPoint_DeviceDisconnected(object sender, DeviceEventArgs e)
        {
            LogMessage(e.Message);

            lock (DevicesLock)
            {
                // Devices are matched with Equals on the underlying device; a device that is not
                // in the list is ignored.
                var device = ConnectedDevices.Where(x => x.WifiDirectDevice.Equals(e.Device)).FirstOrDefault();

                if (!(device is null))
                    ConnectedDevices.Remove(device);
            }
        }

        private void AccessPoint_DeviceConnected(object sender, DeviceEventArgs e)
        {
            LogMessage(e.Message);
            lock (DevicesLock)
                ConnectedDevices.Add(new WifiDirectDeviceViewModel(e.Device, e.RemoteHostName));
        }

        private void StopAccessPoint()
        {
            LogMessage("Stopping accesspoint...");
            AccessPoint.Stop();
        }

        private void StartAccessPoint()
        {
            // Marking the hotspot as running before the call disables Start at once; the Started
            // or Aborted event later confirms or clears the flag.
            AccessPointRunning = true;
            LogMessage("Starting accesspoint...");
            AccessPoint.Start();
        }
    }
}
