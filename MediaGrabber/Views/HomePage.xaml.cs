/*
 * Takes a pasted link to a social-media post, works out which service it belongs to from
 * substrings of the URL, and fetches the video. The fetch uses one of three routes: reading
 * og:video meta tags from the page HTML, a Twitter helper, or scraping the DOM rendered in a
 * WebView. Fetch routes that reach a download store the bytes in _bytes and call ProcessVideo,
 * which writes them to one temp file and plays it; the share, save and trim buttons all read that
 * same file. The constructor loads the ads: a completed rewarded ad sets isRewarded, so closing
 * that ad runs the trim step. A config JSON is also downloaded in the background at startup and
 * kept in secure storage.
 */
using Acr.UserDialogs;
using MarcTron.Plugin;
using MediaGrabber.Controls;
using MediaGrabber.Helpers;
using MediaGrabber.Services;
using Syncfusion.XForms.PopupLayout;
using Microsoft.AppCenter.Crashes;
using RestSharp;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using HtmlAgilityPack;
using System.Net;
using System.Linq;
using System.Drawing;
using MediaGrabber.ViewModels;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Core;

namespace MediaGrabber.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Holds the most recent download. ProcessVideo writes it to _fileName, and the Android
        /// save path hands it to the media service. It is null after a failed download, because
        /// DownloadFileAsync returns default.
        /// </summary>
        private byte[] _bytes;
        /// <summary>
        /// One fixed path is reused for every video, so each new download overwrites the last one;
        /// sharing, saving and trimming all read this file.
        /// </summary>
        private string _fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "temp.mp4");
        /// <summary>
        /// Play state for the toggle button; ProcessVideo sets it true when playback starts.
        /// </summary>
        private bool _isPlaying;
        /// <summary>
        /// Set by DetectVideoSource before a fetch starts; WebView_Navigated scrapes only when this
        /// equals Tiktok.
        /// </summary>
        private SocialMedia _currentSocialMedia;
        private int _retries = 3;
        /// <summary>
        /// Alert text shown when the Facebook page yields no absolute video URL.
        /// </summary>
        private readonly string PrivateVideo = "This video is most likely private, so Media Grab is unable to access it.";
        public float percentage { get; private set; }
        /// <summary>
        /// Set by the rewarded-ad completion event and read when the ad closes, to decide whether
        /// TrimAndShare runs.
        /// </summary>
        private bool isRewarded;


        public HomePage()
        {
            InitializeComponent();

            // Hides the Shell navigation bar for this page only.
            Shell.SetNavBarIsVisible(this, false);

            // The player starts muted.
            videoElement.Volume = 0;
            btnDownload.Clicked += BtnDownload_Clicked;
            btnShareToApp.Clicked += BtnShareToApp_Clicked;
            btnShare.Clicked += BtnShare_Clicked;
            webView.Navigated += WebView_Navigated;
            webView.Navigating += WebView_Navigating;   
            btnShareTrimmed.Clicked += BtnShareTrimmed_Clicked;

            // VersionTracking reports true only on the first run after install, so the intro page
            // is pushed modally just that once.
            if (VersionTracking.IsFirstLaunchEver)
            {
                Shell.Current.Navigation.PushModalAsync(new IntroPage());
            }

            // Picks the interstitial ad unit by platform; when that ad closes, its handler shows a
            // toast telling the user to tap the video.
            CrossMTAdmob.Current.LoadInterstitial(Device.RuntimePlatform == Device.Android ? "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID" : "ca-app-pub-3940256099942544/1033173712");
            CrossMTAdmob.Current.OnInterstitialClosed += Current_OnInterstitialClosed;
            


            // OnRewarded marks the reward, and the close event then trims only if the reward was
            // earned, so the two handlers rely on firing in that order.
            CrossMTAdmob.Current.LoadRewardedVideo(Device.RuntimePlatform == Device.Android ? "YOUR_ANDROID_REWARDED_AD_UNIT_ID" : "ca-app-pub-3940256099942544/5224354917");
            CrossMTAdmob.Current.OnRewarded += Current_OnRewardedVideoAdCompleted;
            CrossMTAdmob.Current.OnRewardedVideoAdClosed += Current_OnRewardedVideoAdClosed;

            // The config download runs on a background thread and is not awaited, so construction
            // finishes while it proceeds; InitializeConfigs swallows its failures.
            _ = Task.Run(async () =>
            {
                await InitializeConfigs();
            });

            // The hidden helper WebView resolves short fb.watch links. When it starts navigating
            // to any URL containing "facebook", that URL replaces the text box and the normal
            // Facebook scrape runs on it. For example, a short link that redirects to a
            // facebook.com video page triggers GetFacebookVideo with the long URL.
            facebookHelperWebview.Navigating += async (sender, e) =>
            {
                var url = e.Url;

                if (url.ToLower().Contains("facebook"))
                {
                    txtUrl.Text = url;
                    await GetFacebookVideo();
                }
            };


        }

        /// <summary>
        /// Runs after the rewarded ad closes. It waits one second on the calling thread, then trims
        /// on the main thread, because TrimAndShare reads videoElement.Duration.
        /// </summary>
        private async void Current_OnRewardedVideoAdClosed(object sender, EventArgs e)
        {
            if (isRewarded)
            {
                System.Threading.Thread.Sleep(1000);
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await TrimAndShare();
                });
            }
        }

        private void Current_OnRewardedVideoAdCompleted(object sender, EventArgs e)
        {
            isRewarded = true;
        }

        private void Current_OnInterstitialClosed(object sender, EventArgs e)
        {
            // Exceptions from the toast are caught and ignored, so closing the ad never surfaces
            // an error.
            try
            {
                UserDialogs.Instance.Toast("Please tap on the video to playback.");
            }
            catch (Exception exp)
            {
            }
        }

        /// <summary>
        /// Hands the temp file straight to the OS share sheet; any failure, such as no file having
        /// been written yet, is logged and shown in an alert.
        /// </summary>
        private async void BtnShareToApp_Clicked(object sender, EventArgs e)
        {
            try
            {
                CommonHelpers.HapticFeedback();
                AnalyticsHelper.LogUsage("BtnShareToApp_Clicked");

                await Share.RequestAsync(new ShareFileRequest
                {
                    Title = "Share Video",
                    File = new ShareFile(_fileName)
                });
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                _ = await UserDialogs.Instance.AlertAsync(ex.Message);
            }
        }

        private async void BtnShare_Clicked(object sender, EventArgs e)
        {
            try
            {
                CommonHelpers.HapticFeedback();
                AnalyticsHelper.LogUsage("BtnShare_Clicked");

                // Asks for photos permission before saving; GetMedia reports a denial with an
                // alert.
                await GetMedia();

                using (UserDialogs.Instance.Loading())
                {
                    // Android passes both the bytes and the path, while iOS passes only the path
                    // of the file ProcessVideo already wrote. On other platforms neither call
                    // runs, but the success toast below is still shown.
                    switch (Device.RuntimePlatform)
                    {
                        case Device.Android:
                            DependencyService.Get<IMediaService>().SaveImageFromByte(_bytes, _fileName);
                            break;
                        case Device.iOS:
                            DependencyService.Get<IMediaService>().SaveImageFromByte(_fileName);
                            break;
                    }
                }

                UserDialogs.Instance.Toast(new ToastConfig("Your video has been saved to Gallery...")
                {
                    BackgroundColor = Xamarin.Forms.Color.Green,
                    MessageTextColor = Xamarin.Forms.Color.White
                });
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                _ = await UserDialogs.Instance.AlertAsync(ex.Message);
            }
        }

        private async void BtnDownload_Clicked(object sender, EventArgs e)
        {
            CommonHelpers.HapticFeedback();
            AnalyticsHelper.LogUsage("BtnDownload_Clicked");

            await GetVideo();
        }

        /// <summary>
        /// Shared entry point for the download and paste buttons. It rejects blank input, asks for
        /// storage write permission, records usage for the rating prompt, then keeps a loading
        /// dialog up while DetectVideoSource runs.
        /// </summary>
        public async Task GetVideo()
        {
            if (string.IsNullOrWhiteSpace(txtUrl.Text))
            {
                UserDialogs.Instance.Alert("Please enter a valid link from Instagram, Facebook or TikTok.");
                return;
            }

            await GetStorage();

            AnalyticsHelper.RatingTracker();

            using (UserDialogs.Instance.Loading("Downloading..."))
            using (WebClient webClient = new WebClient())
            {
                await DetectVideoSource();
            }
        }

        /// <summary>
        /// Called after a fetch sets _bytes: writes the file, reloads the player, reveals the share
        /// buttons and starts playback.
        /// </summary>
        private void ProcessVideo()
        {
            lblVideoIcon.IsVisible = false;

            // The null-conditional comparison is false when _bytes is null, so a failed download
            // goes to the alert.
            if (_bytes?.Length > 0)
            {
                File.WriteAllBytes(_fileName, _bytes);

                // The source is cleared first because the new source points at the same path as
                // the old one.
                if (videoElement?.Source != null)
                {
                    videoElement.Source = null;
                }

                videoElement.Source = MediaSource.FromFile(_fileName);
               


                btnShare.IsVisible = true;
                btnShareToApp.IsVisible = true;
                btnShareTrimmed.IsVisible = true;
                videoElement.Play();
                UserDialogs.Instance.Toast("Your video has been loaded.");
                _isPlaying = true;
            }
            else
            {
                UserDialogs.Instance.AlertAsync("The profile might be private.", "Unable to get Video");
            }

            // The scraping WebView is reset after every attempt, successful or not.
            webView.Source = "";
        }

        /// <summary>
        /// Routes by case-insensitive substring match over the whole text, tested in order, so the
        /// first match wins. A link containing both "instagram" and "facebook" goes to Instagram. A
        /// fb.watch link contains no "facebook", so it reaches the WebView route.
        /// </summary>
        private async Task DetectVideoSource()
        {
            // Clears previously generated media before a new fetch starts.
            MediaHelper.CleanDirectory();
            lblVideoIcon.IsVisible = false;

            // RelativeOrAbsolute also accepts plain relative strings such as "abc", so this check
            // mainly rejects text with characters a URI cannot hold.
            if (!Uri.IsWellFormedUriString(txtUrl.Text, UriKind.RelativeOrAbsolute))
            {
                await UserDialogs.Instance.AlertAsync("Please use a valid link.", "Invalid Link");
                return;
            }

            if (txtUrl.Text.ToLower().Contains("instagram"))
            {
                _currentSocialMedia = SocialMedia.Instagram;
                await GetInstagramVideo();
            }
            else if (txtUrl.Text.ToLower().Contains("tiktok"))
            {
                await UserDialogs.Instance.AlertAsync("Media Grab has temporarily stopped supporting TikTok until further notice.", "Unsupported Link");
            }
            else if (txtUrl.Text.ToLower().Contains("facebook"))
            {
                _currentSocialMedia = SocialMedia.Facebook;
                await GetFacebookVideo();
            }
            else if (txtUrl.Text.ToLower().Contains("fb.watch"))
            {
                _currentSocialMedia = SocialMedia.Facebook;
                await GetViaWebView();
            }
            else if (txtUrl.Text.ToLower().Contains("twitter"))
            {
                _currentSocialMedia = SocialMedia.Twitter;
                await GetTwitterVideo();
            }
            else if (txtUrl.Text.ToLower().Contains("youtube"))
            {
                // YouTube links are never downloaded; confirming the dialog clears the box and
                // opens the terms page.
                var result = await UserDialogs.Instance.ConfirmAsync("Please note that Media Grab does not allow downloading of YouTube videos as this violates YouTube's terms of service. Please view YouTube's terms of service for more information.", "YouTube not allowed", "View Terms");

                if(result)
                {
                    txtUrl.Text = "";
                    await Browser.OpenAsync("https://www.youtube.com/t/terms");
                }


            }
            else
            {
                await UserDialogs.Instance.AlertAsync("Media Grab does not support this type of link at the moment.", "Unsupported Link");
            }
        }

        /// <summary>
        /// A loading dialog is shown at the start of every navigation of the main WebView.
        /// </summary>
        private void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            UserDialogs.Instance.ShowLoading();
        }

        /// <summary>
        /// After a page finishes loading, waits one second for it to render, then scrapes only if
        /// the current service is TikTok.
        /// </summary>
        private async void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            System.Threading.Thread.Sleep(1000);

            if (_currentSocialMedia == SocialMedia.Tiktok)
            {
                await GetTikTokVideo();
            }
        }

        private async Task GetTwitterVideo()
        {
            try
            {
                AnalyticsHelper.LogUsage("GetTwitterVideo");

                // The helper turns the tweet link into a direct media URL; any exception along the
                // way ends in the generic alert.
                var url = await TwitterVideoDownloader.DownloadVideo(txtUrl.Text);
                _bytes = await DownloadFileAsync(url);

                ProcessVideo();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                UserDialogs.Instance.Alert("Could not get video at the moment.");
            }
        }

        private async Task GetFacebookVideo()
        {
            try
            {
                AnalyticsHelper.LogUsage("GetFacebookVideo");

                using (UserDialogs.Instance.Loading())
                {
                    HtmlWeb web = new HtmlWeb();

                    var url = System.Text.RegularExpressions.Regex.Replace(txtUrl.Text, "www.facebook", "m.facebook", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    string videoSource = "";

                    // For fb.watch links the helper WebView is only pointed at the link and
                    // videoSource stays empty, so the private-video alert follows. The real fetch
                    // happens when the constructor's Navigating handler calls this method again
                    // with the resolved URL.
                    if (url.ToLower().Contains("fb.watch"))
                    {
                        facebookHelperWebview.Source = txtUrl.Text;
                        facebookHelperWebview.Navigating += (sender, e) =>
                        {
                            var requestedUrl = e.Url;
                        };
                    }
                    else
                    {
                        HtmlDocument htmlDoc = await web.LoadFromWebAsync(url, System.Text.Encoding.UTF8);

                        System.Threading.Thread.Sleep(3000);

                        // Takes the first meta tag whose property is og:video, og:video:url or
                        // og:video:secure_url. SelectNodes returns null when the page has no meta
                        // tags, and meta is null when none match; both throw, and the catch turns
                        // that into an error alert.
                        var meta = htmlDoc.DocumentNode.SelectNodes("//meta").FirstOrDefault(e => e.GetAttributeValue("property", "") == "og:video"
                                                                || e.GetAttributeValue("property", "") == "og:video:url"
                                                                || e.GetAttributeValue("property", "") == "og:video:secure_url");
                        // The attribute comes back HTML-escaped, so &amp; is turned back into &
                        // before the URL is used.
                        videoSource = meta.GetAttributeValue("content", "")?.Replace("&amp;", "&");
                    }

                    // Only an absolute URL is downloaded; anything else is reported as a private
                    // video.
                    if (Uri.TryCreate(videoSource, UriKind.Absolute, out _))
                    {
                        _bytes = await DownloadFileAsync(videoSource);
                        ProcessVideo();
                    }
                    else
                    {
                        await UserDialogs.Instance.AlertAsync(PrivateVideo, "Error");
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);

                if (txtUrl.Text.ToLower().Contains("fb.watch"))
                    await UserDialogs.Instance.AlertAsync("Links from http://fb.watch are some times unavailable to retrieve videos, please try to paste the link again later.", "Error");

                else
                    await UserDialogs.Instance.AlertAsync("Could not get video at the moment.", "Error");
            }
        }

        /// <summary>
        /// Used for fb.watch links. It only sets the helper WebView source; the video is fetched
        /// later by the constructor's Navigating handler.
        /// </summary>
        private async Task GetViaWebView()
        {
            try
            {
                AnalyticsHelper.LogUsage("GetFacebookVideo");

                using (UserDialogs.Instance.Loading())
                {
                    facebookHelperWebview.Source = txtUrl.Text;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);

                if (txtUrl.Text.ToLower().Contains("fb.watch"))
                    await UserDialogs.Instance.AlertAsync("Links from http://fb.watch are some times unavailable to retrieve videos, please try to paste the link again later.", "Error");

                else
                    await UserDialogs.Instance.AlertAsync("Could not get video at the moment.", "Error");
            }
        }

        /// <summary>
        /// Posts the URL as the multipart form field URLz with a fixed cookie header, and returns
        /// the raw response body.
        /// </summary>
        private async Task<string> ParseHtml(string url)
        {
            var client = new RestClient("https://fbdown.net/download.php");
            client.Timeout = -1;
            var request = new RestRequest(Method.POST);
            request.AddHeader("Cookie", "__cfduid=YOUR_CFDUID_COOKIE");
            request.AlwaysMultipartFormData = true;
            request.AddParameter("URLz", url);

            var response = client.Execute(request);
            Console.WriteLine(response.Content);
            return response.Content;
        }

        /// <summary>
        /// Reads the rendered body HTML from the main WebView through JavaScript and takes the
        /// first video element's src. It strips quotes and backslashes, because the script result
        /// comes back as an encoded string with escaped slashes and surrounding quotes. The
        /// resolving service's response text is then used directly as the file URL.
        /// </summary>
        private async Task GetTikTokVideo()
        {
            try
            {
                AnalyticsHelper.LogUsage("GetTikTokVideo");

                using (UserDialogs.Instance.Loading())
                {
                    var parser = new HtmlDocument();
                    var webcontent = await webView.EvaluateJavaScriptAsync("document.body.innerHTML");
                    System.Threading.Thread.Sleep(500);

                    parser.LoadHtml(webcontent);
                    System.Threading.Thread.Sleep(500);

                    // SelectNodes returns null when no video element exists, which throws here and
                    // lands in the catch.
                    var parentNode = parser.DocumentNode.SelectNodes("//video").ToList().FirstOrDefault();

                    var url = parentNode.GetAttributeValue("src", "").Replace("\"", "").Replace("\\", "");

                    var client = new HttpClient();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/x-www-form-urlencoded"));
                    client.DefaultRequestHeaders.Add("Referer", "com.example.mediagrab");

                    var response = await client.GetAsync($"https://mediatools.example/services/tiktok/?url={url}");
                    var content = await response.Content.ReadAsStringAsync();

                    _bytes = await DownloadFileAsync(content);

                    ProcessVideo();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                Console.WriteLine(ex);
                UserDialogs.Instance.Alert("Could not get video at the moment.");
            }
        }

        private async Task GetInstagramVideo()
        {
            try
            {
                AnalyticsHelper.LogUsage("GetInstagramVideo");
                HtmlWeb web = new HtmlWeb();
                // Instagram accepts only the og:video:secure_url tag; a missing tag is reported as
                // no video or a private profile.
                HtmlDocument htmlDoc = await web.LoadFromWebAsync(txtUrl.Text);
                System.Threading.Thread.Sleep(500);

                var meta = htmlDoc.DocumentNode.SelectNodes("//meta").FirstOrDefault(e => e.GetAttributeValue("property", "") == "og:video:secure_url");

                if (meta == null)
                {
                    await UserDialogs.Instance.AlertAsync("No video was found for this link or the profile might be private.");
                    return;
                }

                _bytes = await DownloadFileAsync(meta.GetAttributeValue("content", ""));

                ProcessVideo();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                Console.WriteLine(ex);
                UserDialogs.Instance.Alert("Could not get video at the moment.");
            }
        }

        /// <summary>
        /// Creates a new HttpClient with a 60-second timeout on every call. It returns null for any
        /// status other than 200 or any exception, and callers rely on ProcessVideo's length check
        /// to catch that.
        /// </summary>
        private async Task<byte[]> DownloadFileAsync(string imageUrl, bool isConfigFileDownload = false)
        {
            var timeout = TimeSpan.FromSeconds(60);
            HttpClient httpClient = new HttpClient { Timeout = timeout };

            try
            {
                using (var httpResponse = await httpClient.GetAsync(imageUrl))
                {
                    if (httpResponse.StatusCode != HttpStatusCode.OK)
                        return default;

                    return await httpResponse.Content.ReadAsByteArrayAsync();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return default;
            }
        }

        /// <summary>
        /// Returns true only when storage write permission ends up granted, asking first if needed.
        /// </summary>
        public async Task<bool> GetStorage()
        {
            var storageStatus = await CheckAndRequestPermissionAsync(new Permissions.StorageWrite());

            if (storageStatus != PermissionStatus.Granted)
            {
                await UserDialogs.Instance.AlertAsync("Storage Write Permission has been denied.");
                return false;
            }

            return true;
        }

        public async Task GetMedia()
        {
            var storageStatus = await CheckAndRequestPermissionAsync(new Permissions.Photos());

            if (storageStatus != PermissionStatus.Granted)
            {
                await UserDialogs.Instance.AlertAsync("Photos Permission has been denied.");
            }
        }

        /// <summary>
        /// Checks before asking, so a permission that is already granted never shows a prompt;
        /// returns the final status.
        /// </summary>
        public async Task<PermissionStatus> CheckAndRequestPermissionAsync<T>(T permission)
            where T : Permissions.BasePermission
        {
            var status = await permission.CheckStatusAsync();
            if (status != PermissionStatus.Granted)
            {
                status = await permission.RequestAsync();
            }

            return status;
        }

        /// <summary>
        /// Focusing the URL box hides the share buttons, since they act on the previous video's
        /// file; ProcessVideo shows them again.
        /// </summary>
        private void txtUrl_Focused(object sender, FocusEventArgs e)
        {
            btnShare.IsVisible = false;
            btnShareToApp.IsVisible = false;
            btnShareTrimmed.IsVisible = false;
        }

        private void btnControlVideo_Clicked(object sender, EventArgs e)
        {
            CommonHelpers.HapticFeedback();
            AnalyticsHelper.LogUsage("btnControlVideo_Clicked");

            try
            {
                // The flag is flipped only after the player call succeeds, so an exception that is
                // swallowed below leaves _isPlaying unchanged.
                if (_isPlaying)
                {
                    videoElement.Pause();

                }
                else
                {
                    videoElement.Play();
                }

                _isPlaying = !_isPlaying;



            }
            catch (Exception)
            {

            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            CommonHelpers.HapticFeedback();
            await Browser.OpenAsync("https://www.mediatools.example/terms.html?appName=Media%20Grab", BrowserLaunchMode.SystemPreferred);
        }

        private async void btnPasteLink_Clicked(object sender, EventArgs e)
        {
            try
            {
                CommonHelpers.HapticFeedback();
                AnalyticsHelper.LogUsage("btnPasteLink_Clicked");

                var clipboardText = await Clipboard.GetTextAsync();

                if (string.IsNullOrWhiteSpace(clipboardText))
                {
                    UserDialogs.Instance.Alert("There is no text in your clipboard.");
                    return;
                }

                // Pasting fills the box and starts the download at once.
                txtUrl.Text = clipboardText;
                await GetVideo();
            }
            catch (Exception)
            {
                UserDialogs.Instance.Alert("An error occurred while getting text from clipboard.");
            }
        }

        /// <summary>
        /// Splits the temp file using the player's duration in seconds. Duration.Value throws while
        /// the duration is unknown; in the button path, the catch turns that into an error alert.
        /// </summary>
        private async Task TrimAndShare()
        {
            AnalyticsHelper.LogUsage("HomeSplitVideo");
            await MediaHelper.SplitVideo(_fileName, videoElement.Duration.Value.TotalSeconds);
        }
        /// <summary>
        /// Pauses playback first. If a rewarded ad is ready it is shown, and the trim then runs
        /// from the ad-closed handler once the reward is earned; otherwise the trim runs at once.
        /// </summary>
        private async void BtnShareTrimmed_Clicked(object sender, EventArgs e)
        {
            try
            {
                CommonHelpers.HapticFeedback();
                AnalyticsHelper.LogUsage("Split/Share Clicked");

                PauseVideo();

                if (CrossMTAdmob.Current.IsRewardedVideoLoaded())
                {
                    AnalyticsHelper.ShowRewardAd();
                }
                else
                {
                    await TrimAndShare();
                }


            }
            catch(Exception exp)
            {
                Crashes.TrackError(exp);
                await UserDialogs.Instance.AlertAsync("Cannot split this video at the moment, please use the share button instead.", "Error");
            }

        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The version check runs every time the page appears, not only on first load.
            await AnalyticsHelper.IsLatestVersion();
        }

        private async Task InitializeConfigs()
        {
            try
            {
                // Reads the stored Twitter config under the "twitterConfig" key.
                var configExist = await SecureStorage.GetAsync("twitterConfig");

                using (UserDialogs.Instance.Loading("Refreshing..."))
                {
                    // If the download fails, bytes is null and GetString throws; the catch ignores
                    // it, so the value stored earlier under "twitterConfig" is kept.
                    var bytes = await DownloadFileAsync("https://www.mediatools.example/twitter/config.json", true);

                    var text = System.Text.Encoding.UTF8.GetString(bytes);
                    // Stores the downloaded JSON as UTF-8 text under the "twitterConfig" key.
                    await SecureStorage.SetAsync("twitterConfig", text);

                }


                _ = await SecureStorage.GetAsync("AllowAnalytics");
            }
            catch (Exception ex)
            {
            }
        }

        private void PauseVideo()
        {
            videoElement.Pause();
            
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            try
            {
                // Playback stops whenever the page is left; player errors are ignored.
                videoElement.Stop();
            }
            catch (Exception)
            {

            }
        }

        private enum VidQuality
        {
            STD = 0,
            HD = 1,
        }
    }
}
