/*
 * Picks a template for each LottieListClass item: AnalyticsTemplate when its Description is
 * non-null, otherwise LottieTemplate.
 */
using MediaGrabber.Models;
using MediaGrabber.ViewModels;
using Xamarin.Forms;

namespace MediaGrabber.DataTemplates
{
    public partial class DataTemplateSelectors : DataTemplateSelector
    {
        public DataTemplate LottieTemplate { get; set; }

        public DataTemplate AnalyticsTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Every bound item must be a LottieListClass, or this cast throws.
            return ((LottieListClass)item).Description != null ? AnalyticsTemplate : LottieTemplate;
        }
    }
}
