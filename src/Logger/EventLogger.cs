using System;
using System.Diagnostics;

namespace WLAN_Access_Point.Logger
{
    public enum MessageType
    {
        Info,
        Error
    }

    public static class EventLogger
    {
        // Every Windows has this source in the Application log; registering an own source needs administrator rights.
        private const String Source = "Application";

        public static void WriteEntry(String message, MessageType messageType)
        {
            EventLog.WriteEntry(Source, $"WLAN_Access_Point: {message}",
                messageType == MessageType.Error ? EventLogEntryType.Error : EventLogEntryType.Information);
        }
    }
}
