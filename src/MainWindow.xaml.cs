/*
 * Code-behind for the main window; it only loads the layout defined in XAML.
 */
using System.Windows;

namespace WLAN_Access_Point
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
