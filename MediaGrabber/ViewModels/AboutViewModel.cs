/*
 * Backs the about screen. A command opens the web site, the terms page or the privacy page
 * depending on a string parameter. A rate command asks the store for a review. The view model also
 * exposes the current build number and a bindable list of AppListClass entries. Each action logs
 * an analytics event first.
 */
using MediaGrabber.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MediaGrabber.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        private ObservableCollection<AppListClass> _appList;
        private ICommand _rateCommand;

        public ObservableCollection<AppListClass> AppList
        {
            get
            {
                return _appList;
            }
            set
            {
                _appList = value;
                OnPropertyChanged(nameof(AppList));
            }
        }

        public string AppVersion { get; set; }

        public AboutViewModel()
        {
            Title = "Media Grabber";
            OpenWebCommand = new Command(async (target) =>
            {
                CommonHelpers.HapticFeedback();

                var item = target as string;

                // Parameter "W" opens the main site and "T" the terms page; any other value, null
                // included, opens the privacy page.
                if (item == "W")
                {
                    AnalyticsHelper.LogUsage("VisitGarvotia");
                    await Browser.OpenAsync("https://www.garvotia.example");
                }
                else if (item == "T")
                {
                    AnalyticsHelper.LogUsage("VisitTerms");
                    await Browser.OpenAsync("https://www.garvotia.example/terms.html?appName=Media%20Grab", BrowserLaunchMode.SystemPreferred);
                }
                else
                {
                    AnalyticsHelper.LogUsage("VisitTerms");
                    await Browser.OpenAsync("https://www.garvotia.example/privacy.html", BrowserLaunchMode.SystemPreferred);
                }
            });

            // Set once at construction; AppVersion raises no change notification.
            AppVersion = VersionTracking.CurrentBuild;
        }

        public ICommand OpenWebCommand { get; }

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public ICommand RateCommand => _rateCommand ?? (_rateCommand = new Command(ExecuteRateCommand));

        /// <summary>
        /// If the store review call throws, the user sees an error alert and the app keeps running.
        /// </summary>
        private async void ExecuteRateCommand()
        {
            try
            {
                AnalyticsHelper.LogUsage("AboutRateApp");

                if (Plugin.StoreReview.CrossStoreReview.IsSupported)
                {
                    await Plugin.StoreReview.CrossStoreReview.Current.RequestReview(false);
                }

            }
            catch (Exception ex)
            {
                await Acr.UserDialogs.UserDialogs.Instance.AlertAsync("Could not access app store at the moment.", "Error");
            }
        }
    }

    /// <summary>
    /// Holds an app name and three colors; the empty constructor allows creating an instance and
    /// filling it through the setters.
    /// </summary>
    public class AppListClass
    {
        public AppListClass()
        {
        }

        public AppListClass(string app, Color colorLive, Color colorBeta, Color colorNA)
        {
            App = app;
            ColorLive = colorLive;
            ColorBeta = colorBeta;
            ColorNA = colorNA;
        }

        public string App { get; set; }
        public Color ColorLive { get; set; }
        public Color ColorBeta { get; set; }
        public Color ColorNA { get; set; }
    }
}
