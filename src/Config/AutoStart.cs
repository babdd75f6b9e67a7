/*
 * Turns starting with Windows on or off for the current user through a value in the per-user Run
 * registry key. The command line stored there adds the argument that App checks at startup.
 */
using System;
using Microsoft.Win32;

namespace WLAN_Access_Point.Config
{
    public static class AutoStart
    {
        public const String Argument = "/autostart";

        private const String RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private const String ValueName = "WLAN_Access_Point";

        public static bool Enabled
        {
            get
            {
                // Opens the key read-only; a missing key or a missing value both give false.
                using (var key = Registry.CurrentUser.OpenSubKey(RunKey))
                    return !(key?.GetValue(ValueName) is null);
            }
            set
            {
                using (var key = Registry.CurrentUser.CreateSubKey(RunKey))
                {
                    if (value)
                        key.SetValue(ValueName, $"\"{Environment.ProcessPath}\" {Argument}");
                    else
                        key.DeleteValue(ValueName, false);
                }
            }
        }
    }
}
