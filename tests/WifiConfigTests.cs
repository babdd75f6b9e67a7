/*
 * A round-trip test for WifiConfig: with an empty folder there is no config yet, and a config that
 * has been written reads back with the same SSID, password and delay flag. The temporary folder is
 * deleted afterwards whether or not the assertions pass.
 */
using System;
using System.IO;
using Xunit;
using WLAN_Access_Point.Config;

namespace WLAN_Access_Point.Tests
{
    public class WifiConfigTests
    {
        [Fact]
        public void WrittenSettingsAreReadBack()
        {
            // The application data folder follows XDG_CONFIG_HOME here, so the user's own settings stay untouched.
            var folder = Directory.CreateTempSubdirectory().FullName;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            try
            {
                // The temporary folder is new and empty, so no config file exists yet and
                // ReadConfig returns null.
                Assert.Null(WifiConfig.ReadConfig());

                WifiConfig.WriteConfig(new WifiConfig { SSID = "Hotspot", Password = "secret123", EnableDelay = true });
                var config = WifiConfig.ReadConfig();

                Assert.Equal("Hotspot", config.SSID);
                Assert.Equal("secret123", config.Password);
                Assert.True(config.EnableDelay);
            }
            finally
            {
                // The recursive delete also removes the WLAN_Access_Point subfolder and the XML
                // file that WriteConfig created.
                Directory.Delete(folder, true);
            }
        }
    }
}
