using Xamarin.Forms;

namespace MediaGrabber
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
        }
    }
}
