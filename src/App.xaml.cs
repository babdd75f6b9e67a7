/*
 * At startup, creates the main window with an AccessPointViewModel and passes true when the
 * command line holds the autostart argument, which AutoStart writes into the Run registry value.
 */
using System.Linq;
using System.Windows;
using WLAN_Access_Point.Config;
using WLAN_Access_Point.ViewModels;

namespace WLAN_Access_Point
{
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            var window = new MainWindow
            {
                DataContext = new AccessPointViewModel(e.Args.Contains(AutoStart.Argument))
            };
            window.Show();
        }
    }
}
