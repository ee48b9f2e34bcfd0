/*
 * An empty Xamarin.Forms view type with no properties or behaviour.
 */
using Xamarin.Forms;
namespace MediaGrabber.Controls
{
    public class AdControlView : View
    {
        public AdControlView()
        {
        }
    }
}
