/*
 * Stores the hotspot's SSID, password and delay flag as XML under the user's application data
 * folder and loads them back with XmlSerializer. ReadConfig returns null when no file exists.
 * WriteConfig creates the folder first and overwrites any earlier file.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace WLAN_Access_Point.Config
{
    public class WifiConfig
    {
        public String SSID { get; set; }
        public String Password { get; set; }
        public bool EnableDelay { get; set; }

        /// <summary>
        /// The path is computed again on each access, so a change to the environment's application
        /// data location takes effect at once.
        /// </summary>
        private static String FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "WLAN_Access_Point", "WifiConfig.xml");

        public static WifiConfig ReadConfig()
        {
            if (!File.Exists(FilePath))
                return null;

            using (var stream = File.OpenRead(FilePath))
                return (WifiConfig)new XmlSerializer(typeof(WifiConfig)).Deserialize(stream);
        }

        public static void WriteConfig(WifiConfig config)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));

            using (var stream = File.Create(FilePath))
                new XmlSerializer(typeof(WifiConfig)).Serialize(stream, config);
        }
    }
}
