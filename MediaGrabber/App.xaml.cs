/*
 * Starts the app: loads its XAML, records this launch with VersionTracking, then shows AppShell.
 */
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MediaGrabber
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            VersionTracking.Track();
            MainPage = new AppShell();
        }
    }
}
