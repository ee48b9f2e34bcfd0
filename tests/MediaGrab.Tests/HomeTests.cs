/*
 * Drives the app through Phone with scripts of commands and checks the printed transcript: pages,
 * toasts, alerts, and browser and store notices. Pages and media come from LocalServer.Web, which
 * every HttpClient uses as its proxy, so the app's fixed addresses reach it by path. Clip is a
 * 35-second ffmpeg test video served there. Each Run.Phone call launches a fresh app in a new
 * sandbox unless one is passed, and passing the same sandbox carries stored state from one launch
 * to the next.
 */
using MediaGrabber.Helpers;
using Xamarin.Essentials;

public class HomeTests
{
    static readonly LocalServer Web = LocalServer.Web;
    static readonly string Clip = Web.Add("/clip.mp4", Run.Clip);
    /// <summary>
    /// The toast printed after a grab succeeds; the Twitter test counts how often it appears.
    /// </summary>
    const string Loaded = "[toast] Your video has been loaded.";

    /// <summary>
    /// Each script line is one Phone command. Get Started dismisses the intro, type fills the first
    /// visible entry, btnDownload starts the grab and show prints the resulting page. At the end of
    /// the script ReadLine gives null and Phone.Run returns.
    /// </summary>
    static string Grab(string link, string sandbox = null) => Run.Phone($"tap Get Started\ntype {link}\ntap btnDownload\nshow\n", sandbox);

    [Fact]
    public void The_intro_shows_over_home_on_the_first_launch_only()
    {
        var sandbox = Directory.CreateTempSubdirectory().FullName;
        // Both runs share one sandbox, so the second launch sees what the first stored. Its empty
        // script still prints a page, because Phone.Run shows the top page before it reads any
        // input.
        var first = Run.Phone("tap Get Started\nshow\n", sandbox);
        var second = Run.Phone("", sandbox);

        // (.|\n)* lets the match run across lines, which a bare dot does not.
        Assert.Matches("== IntroPage ==(.|\n)*Share with Friends(.|\n)*== HomePage ==", first);
        Assert.DoesNotContain("IntroPage", second);
        Assert.Contains("== HomePage ==", second);
    }

    [Fact]
    public void An_instagram_link_is_downloaded_and_played()
    {
        var sandbox = Directory.CreateTempSubdirectory().FullName;
        // A page with only an og:video:secure_url tag. The grab is expected to save the clip as
        // data/temp.mp4, under the XDG_DATA_HOME that Phone.Run sets inside the sandbox, and to
        // play it at 35 s.
        var output = Grab(Web.Add("/instagram/reel", $"<meta property=\"og:video:secure_url\" content=\"{Clip}\">"), sandbox);

        Assert.Contains(Loaded, output);
        Assert.Contains($"video: {sandbox}/data/temp.mp4 (35 s, Playing)", output);
        Assert.Contains("button btnShare: Save\n  button btnShareToApp: Share\n  button btnShareTrimmed: Split/Share", output);
        Assert.Equal(Run.Clip, File.ReadAllBytes($"{sandbox}/data/temp.mp4"));
        // A page with no video tag should give the not-found message instead.
        Assert.Contains("No video was found for this link", Grab(Web.Add("/instagram/photo", "<meta property=\"og:title\" content=\"x\">")));
    }

    [Fact]
    public void A_facebook_link_plays_the_video_of_its_mobile_page()
    {
        // Only the mobile path is registered, and LocalServer matches paths exactly and
        // case-sensitively. Loaded therefore appears only if the app turns the WWW host into
        // m.facebook.com and keeps the case of the rest of the link.
        Web.Add("/m.facebook.com/Watch/Video_AbC", $"<meta property=\"og:video\" content=\"{Clip}\">");

        Assert.Contains(Loaded, Grab(Web.Url + "/WWW.facebook.com/Watch/Video_AbC"));
    }

    [Fact]
    public void An_fb_watch_link_is_followed_to_its_facebook_video()
    {
        Web.Add("/m.facebook.com/watch/2", $"<meta property=\"og:video\" content=\"{Clip}\">");

        // fb.watch answers with a 302 to the www address, so this passes only if the redirect is
        // followed and the www host is then swapped for m.
        Assert.Contains(Loaded, Grab(Web.Redirect("/fb.watch/x2", Web.Url + "/www.facebook.com/watch/2")));
    }

    [Fact]
    public void A_twitter_link_plays_the_mp4_variant_of_the_tweet()
    {
        var sandbox = Directory.CreateTempSubdirectory().FullName;
        // HOME is set first so the keys are stored in the same sandbox that is then passed to
        // Phone.
        Environment.SetEnvironmentVariable("HOME", sandbox);
        SecureStorage.SetAsync("twitterConfig", """{"ConsumerKey":"k","ConsumerSecret":"s","AccessToken":"t","AccessTokenSecret":"ts"}""");
        // Points the address that Tweet.GetTweet calls at LocalServer.
        Environment.SetEnvironmentVariable("TWITTER_API", Web.Url);
        // The key must match the request exactly; the query is built from a sorted dictionary, so
        // id comes before tweet_mode. The HLS variant points at an unregistered address, so only
        // the mp4 variant can load.
        Web.Add("/1.1/statuses/show.json?id=77&tweet_mode=extended",
            $$$"""{"extended_entities":{"media":[{"video_info":{"variants":[{"content_type":"application/x-mpegURL","url":"{{{Web.Url}}}/none"},{"content_type":"video/mp4","url":"{{{Clip}}}"}]}}]}}""");

        // Two status links, one with a /photo/1?s=20 tail and one with a trailing slash, both
        // carry id 77. The profile link has no status id and should draw the alert.
        var output = Run.Phone("tap Get Started\ntype https://twitter.com/someone/status/77/photo/1?s=20\ntap btnDownload\n" +
            "type https://twitter.com/someone/status/77/\ntap btnDownload\ntype https://twitter.com/someone\ntap btnDownload\n", sandbox);

        // Splitting on Loaded gives one more piece than there are occurrences: three pieces mean
        // two loads.
        Assert.Equal(2, output.Split(Loaded).Length - 1);
        Assert.Contains("[alert] Could not get video at the moment.", output);
    }

    [Fact]
    public void Each_kind_of_link_that_is_not_grabbed_gets_its_message()
    {
        // The bare View Terms line is the answer to the question the app asks about the YouTube
        // link, not a command.
        var output = Run.Phone("tap Get Started\ntap btnDownload\ntype not a link\ntap btnDownload\ntype https://www.tiktok.com/@a/video/1\ntap btnDownload\n" +
            "type https://www.youtube.com/watch?v=1\ntap btnDownload\nView Terms\ntype https://vimeo.com/1\ntap btnDownload\n");

        // Contains ignores order, so these asserts show that each message appears, not which input
        // raised it.
        Assert.Contains("[alert] Please enter a valid link from Instagram, Facebook or TikTok.", output);
        Assert.Contains("[alert] Invalid Link: Please use a valid link.", output);
        Assert.Contains("[alert] Unsupported Link: Media Grab has temporarily stopped supporting TikTok", output);
        Assert.Contains("[browser] https://www.youtube.com/t/terms", output);
        Assert.Contains("[alert] Unsupported Link: Media Grab does not support this type of link", output);
    }

    [Fact]
    public void Paste_link_grabs_the_clipboard_text()
    {
        var link = Web.Add("/instagram/pasted", $"<meta property=\"og:video:secure_url\" content=\"{Clip}\">");
        // A bare clip sets empty clipboard text, so the first paste draws the alert. The second
        // paste gives the registered link, which should fill txtUrl and load.
        var output = Run.Phone($"tap Get Started\nclip\ntap PASTE LINK\nclip {link}\ntap PASTE LINK\nshow\n");

        Assert.Contains("[alert] There is no text in your clipboard.", output);
        Assert.Contains(Loaded, output);
        Assert.Contains($"entry txtUrl: {link}", output);
    }

    [Fact]
    public void Tapping_the_video_pauses_and_plays_it_and_the_terms_open()
    {
        var link = Web.Add("/instagram/tapped", $"<meta property=\"og:video:secure_url\" content=\"{Clip}\">");
        // btnControlVideo is tapped twice, with show after each tap. "terms of use." is a Span's
        // text, so tap fires that Span's tap recognizers.
        var output = Run.Phone($"tap Get Started\ntype {link}\ntap btnDownload\ntap btnControlVideo\nshow\ntap btnControlVideo\nshow\ntap terms of use.\n");

        // A Paused state must be printed before a Playing one.
        Assert.Matches(@"Paused\)(.|\n)*Playing\)", output);
        Assert.Contains("[browser] https://www.mediatools.example/terms.html?appName=Media%20Grab", output);
    }

    [Fact]
    public void About_shows_the_version_and_year_and_opens_the_store_and_pages()
    {
        var output = Run.Phone("tap Get Started\ntab About\nshow\ntap Rate Media Grab\ntap Visit www.garvotia.example\ntap Terms and Conditions\ntap Privacy Policy\n");

        // The trailing newline makes the span hold exactly this value and nothing longer.
        Assert.Contains($"span version: 1.0.0\n", output);
        Assert.Contains($"span year: {DateTime.Now.Year}\n", output);
        // This is one block of text, so the four taps must print in this order.
        Assert.Contains("[store] review requested\n[browser] https://www.garvotia.example\n[browser] https://www.garvotia.example/terms.html?appName=Media%20Grab\n" +
            "[browser] https://www.garvotia.example/privacy.html\n", output);
    }

    [Fact]
    public void The_rating_tracker_asks_for_a_review_after_15_downloads_and_14_days()
    {
        // A fresh HOME, so the stored counters start empty.
        Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory().FullName);
        // Track runs RatingTracker once and returns what it printed, followed by the stored count.
        string Track() => Run.Capture(AnalyticsHelper.RatingTracker) + SecureStorage.GetAsync("RatingTracker").Result;

        // Starting from nothing, one run prints nothing and stores 1.
        Assert.Equal("1", Track());
        SecureStorage.SetAsync("RatingTracker", "15");
        // At 15 with no LastPromptDate stored, nothing prints and the count stays 15.
        Assert.Equal("15", Track());
        SecureStorage.SetAsync("LastPromptDate", DateTime.Now.AddDays(-15).ToString());
        // With the last prompt 15 days back, the review is requested and the count resets to 0.
        Assert.Equal("[store] review requested\n0", Track());
    }
}
