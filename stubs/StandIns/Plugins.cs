// Stand-ins for the app's services and plug-ins that are not rebuilt here:
// - MarcTron.Plugin (AdMob ads): no ad ever loads; its events and its banner view exist.
// - Microsoft.AppCenter (analytics and crash reports): records nothing.
// - Plugin.StoreReview: supported; a review request is printed.
// - Plugin.LatestVersion: the running version is the latest.
// - Syncfusion (text input, border, popup) and Lottie (animation): plain views.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MarcTron.Plugin
{
    public class MTAdmob
    {
        public event EventHandler OnInterstitialClosed;
        public event EventHandler OnRewarded;
        public event EventHandler OnRewardedVideoAdClosed;

        public void LoadInterstitial(string adUnitId) { }
        public bool IsInterstitialLoaded() => false;
        public void ShowInterstitial() { }
        public void LoadRewardedVideo(string adUnitId) { }
        public bool IsRewardedVideoLoaded() => false;
        public void ShowRewardedVideo() { }
    }

    public static class CrossMTAdmob
    {
        public static MTAdmob Current { get; } = new MTAdmob();
    }
}

namespace MarcTron.Plugin.Controls
{
    public class MTAdView : View { }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name) { }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception) { }
    }
}

namespace Plugin.StoreReview
{
    public class StoreReview
    {
        public Task RequestReview(bool testMode)
        {
            Console.WriteLine("[store] review requested");
            return Task.CompletedTask;
        }
    }

    public static class CrossStoreReview
    {
        public static bool IsSupported => true;
        public static StoreReview Current { get; } = new StoreReview();
    }
}

namespace Plugin.LatestVersion
{
    public class LatestVersion
    {
        public Task<bool> IsUsingLatestVersion() => Task.FromResult(true);
        public Task OpenAppInStore() => Task.CompletedTask;
    }

    public static class CrossLatestVersion
    {
        public static LatestVersion Current { get; } = new LatestVersion();
    }
}

namespace Syncfusion.XForms.TextInputLayout
{
    public class SfTextInputLayout : View { }
}

namespace Syncfusion.XForms.Border
{
    public class SfBorder : View { }
}

namespace Syncfusion.XForms.PopupLayout
{
    public class SfPopupLayout : View { }
    public class PopupView : View { }
}

namespace Lottie.Forms
{
    public class AnimationView : View
    {
        public string Animation { get; set; }
    }
}
