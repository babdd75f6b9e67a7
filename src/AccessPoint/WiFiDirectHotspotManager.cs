/*
 * Runs a Wi-Fi Direct advertisement that also shows up as a legacy access point with the given
 * SSID and passphrase, and reports its state and its peers as .NET events. Start builds a fresh
 * publisher on each call, sets it up, makes sure one connection listener exists and then starts
 * advertising; Stop stops the latest publisher. Publisher status changes become
 * AdvertisementStarted, AdvertisementAborted or AdvertisementStopped with a text message. Each
 * connection request is turned into a WiFiDirectDevice and announced through DeviceConnected, and
 * DeviceDisconnected follows when that device's status becomes Disconnected. Failures inside the
 * async request handler reach callers only as the exception message through AsyncException.
 */
using System;
using Windows.Devices.WiFiDirect;
using Windows.Security.Credentials;

namespace WLAN_Access_Point.AccessPoint
{
    /// <summary>
    /// Carries the device, the remote host name taken from its first endpoint pair, and a
    /// ready-made status message for display or logging.
    /// </summary>
    public class DeviceEventArgs : EventArgs
    {
        public DeviceEventArgs(WiFiDirectDevice device, String remoteHostName, String message)
        {
            Device = device;
            RemoteHostName = remoteHostName;
            Message = message;
        }

        public WiFiDirectDevice Device { get; }
        public String RemoteHostName { get; }
        public String Message { get; }
    }

    public class WiFiDirectHotspotManager
    {
        private WiFiDirectAdvertisementPublisher publisher;
        private WiFiDirectConnectionListener listener;

        public event EventHandler<DeviceEventArgs> DeviceConnected;
        public event EventHandler<DeviceEventArgs> DeviceDisconnected;
        public event EventHandler<String> AdvertisementStarted;
        public event EventHandler<String> AdvertisementStopped;
        public event EventHandler<String> AdvertisementAborted;
        public event EventHandler<String> AsyncException;

        /// <summary>
        /// Ssid and Passphrase are copied into the advertisement only when Start runs, so a change
        /// applies from the next Start; the Started message reads Ssid when the event fires.
        /// </summary>
        public String Ssid { get; set; }
        public String Passphrase { get; set; }

        public void Start()
        {
            // Each call replaces the publisher field, so Stop acts only on the publisher from the
            // latest Start.
            publisher = new WiFiDirectAdvertisementPublisher();
            publisher.StatusChanged += Publisher_StatusChanged;

            // The PC forms the group as owner by itself, and the legacy settings let devices
            // without Wi-Fi Direct join it as an ordinary access point.
            publisher.Advertisement.IsAutonomousGroupOwnerEnabled = true;
            publisher.Advertisement.LegacySettings.IsEnabled = true;
            publisher.Advertisement.LegacySettings.Ssid = Ssid;
            publisher.Advertisement.LegacySettings.Passphrase = new PasswordCredential { Password = Passphrase };

            // One listener serves every start, so each connection request is handled once.
            if (listener is null)
            {
                listener = new WiFiDirectConnectionListener();
                listener.ConnectionRequested += Listener_ConnectionRequested;
            }

            // StatusChanged is subscribed above, before this call, so the Started status cannot be
            // missed.
            publisher.Start();
        }

        public void Stop()
        {
            // Does nothing if Start was never called.
            publisher?.Stop();
        }

        private void Publisher_StatusChanged(WiFiDirectAdvertisementPublisher sender, WiFiDirectAdvertisementPublisherStatusChangedEventArgs args)
        {
            // Statuses other than these three raise no event.
            switch (args.Status)
            {
                case WiFiDirectAdvertisementPublisherStatus.Started:
                    AdvertisementStarted?.Invoke(this, $"Accesspoint {Ssid} started");
                    break;
                case WiFiDirectAdvertisementPublisherStatus.Aborted:
                    AdvertisementAborted?.Invoke(this, $"Accesspoint aborted: {args.Error}");
                    break;
                case WiFiDirectAdvertisementPublisherStatus.Stopped:
                    AdvertisementStopped?.Invoke(this, "Accesspoint stopped");
                    break;
            }
        }

        private async void Listener_ConnectionRequested(WiFiDirectConnectionListener sender, WiFiDirectConnectionRequestedEventArgs args)
        {
            try
            {
                // The request is disposed when this block ends, but the device object lives on in
                // the handler and the event args.
                using (var request = args.GetConnectionRequest())
                {
                    var device = await WiFiDirectDevice.FromIdAsync(request.DeviceInformation.Id);
                    // Uses the first endpoint pair; an empty list throws here, and that exception
                    // ends up in the catch below.
                    var remoteHostName = device.GetConnectionEndpointPairs()[0].RemoteHostName.DisplayName;

                    // The lambda captures device and remoteHostName, so the disconnect message
                    // names the same host as the connect message.
                    device.ConnectionStatusChanged += (s, e) =>
                    {
                        if (device.ConnectionStatus == WiFiDirectConnectionStatus.Disconnected)
                            DeviceDisconnected?.Invoke(this, new DeviceEventArgs(device, remoteHostName, $"Device {remoteHostName} disconnected"));
                    };

                    DeviceConnected?.Invoke(this, new DeviceEventArgs(device, remoteHostName, $"Device {remoteHostName} connected"));
                }
            }
            catch (Exception ex)
            {
                // The handler is async void, so nothing can reach a caller; only the message is
                // passed on, not the exception.
                AsyncException?.Invoke(this, ex.Message);
            }
        }
    }
}
