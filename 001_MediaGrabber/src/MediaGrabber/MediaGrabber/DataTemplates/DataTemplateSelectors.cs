using MediaGrabber.Models;
using Xamarin.Forms;

namespace MediaGrabber.DataTemplates
{
    public partial class DataTemplateSelectors : DataTemplateSelector
    {
        public DataTemplate LottieTemplate { get; set; }

        public DataTemplate AnalyticsTemplate { get; set; }
    }
}
