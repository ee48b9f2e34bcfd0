/*
 * Wraps App Center event tracking, a store-review prompt, a store-version check with an update
 * prompt, and AdMob interstitial and rewarded ads. The review prompt is gated by a usage counter
 * and a two-week interval. All state is static: DownloadCount throttles interstitials in memory,
 * while the rating counter and last prompt date persist across launches as strings in
 * SecureStorage. Failures in logging and rating are swallowed so the calling screen carries on.
 */
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.LatestVersion;
using Plugin.StoreReview;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace MediaGrabber.Helpers
{
    public static class AnalyticsHelper
    {
        /// <summary>
        /// Starts at 5 so the first ShowInterstitialAd call that finds an ad loaded shows it; reset
        /// to 0 after each showing.
        /// </summary>
        public static int DownloadCount { get; set; } = 5;

        public static async void LogUsage(string eventName)
        {
            try
            {
                Analytics.TrackEvent(eventName);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each call raises the stored counter until it reaches 15. After that, a call shows the
        /// review prompt only when the stored prompt date is more than 14 days old, then resets the
        /// counter to 0 and the date to now. On a first run with no stored date, the date is saved
        /// but this call's parsed value stays MinValue, so this call cannot prompt.
        /// </summary>
        public static async void RatingTracker()
        {
            try
            {
                var ratingTracker = await SecureStorage.GetAsync("RatingTracker");
                var lastPromptDate = await SecureStorage.GetAsync("LastPromptDate");
                var ratingCounter = 0;
                DateTime promptDateParsed = DateTime.MinValue;
                // A missing or unparsable stored value leaves ratingCounter at 0.
                int.TryParse(ratingTracker, out ratingCounter);

                if (!DateTime.TryParse(lastPromptDate, out promptDateParsed))
                {
                    await SecureStorage.SetAsync("LastPromptDate", DateTime.Now.ToString());
                }

                // Setup
                if (ratingCounter < 15)
                {
                    ratingCounter++;
                    await SecureStorage.SetAsync("RatingTracker", ratingCounter.ToString());
                }
                // Prompt Rating
                else if (promptDateParsed != DateTime.MinValue && promptDateParsed.AddDays(14) < DateTime.Now && ratingCounter >= 14)
                {
                    if (CrossStoreReview.IsSupported)
                    {
                        await CrossStoreReview.Current.RequestReview(false);
                    }
                    await SecureStorage.SetAsync("RatingTracker", "0");
                    await SecureStorage.SetAsync("LastPromptDate", DateTime.Now.ToString());
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The user is asked only if the store reports a newer version; answering No does nothing,
        /// and any error is sent to Crashes.
        /// </summary>
        internal static async Task IsLatestVersion()
        {
            try
            {
                if (await CrossLatestVersion.Current.IsUsingLatestVersion() == false)
                {
                    var confirm = await UserDialogs.Instance.ConfirmAsync($"A newer version of the app is available on the store, would you like to update?", "Newer App Version", "Yes", "No");
                    if (confirm)
                    {
                        await CrossLatestVersion.Current.OpenAppInStore();
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }



        /// <summary>
        /// Trace: a count of 5 with an ad loaded shows it, sets the count to 0, then increments it
        /// to 1. The next four calls raise it to 5, so the fifth call after a showing can show
        /// again. Without a loaded ad the count keeps rising, and the next call that finds one
        /// loaded shows it.
        /// </summary>
        public static void ShowInterstitialAd()
        {
            if (MarcTron.Plugin.CrossMTAdmob.Current.IsInterstitialLoaded() && DownloadCount >= 5)
            {
                MarcTron.Plugin.CrossMTAdmob.Current.ShowInterstitial();
                // Starts loading the next interstitial right away so a later call can find one
                // ready.
                MarcTron.Plugin.CrossMTAdmob.Current.LoadInterstitial("ADMOB_INTERSTITIAL_UNIT_ID");
                DownloadCount = 0;
            }
            //Increment by 1
            DownloadCount++;
        }

        public static void ShowRewardAd()
        {
            MarcTron.Plugin.CrossMTAdmob.Current.ShowRewardedVideo();
        }
    }
}
