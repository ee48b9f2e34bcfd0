/*
 * Shell that holds the app's pages; InitializeComponent builds it from its XAML.
 */
using Xamarin.Forms;

namespace MediaGrabber
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();
        }
    }
}
