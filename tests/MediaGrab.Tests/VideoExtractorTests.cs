/*
 * Runs the Vimeo and Facebook extractors on pages served by a shared LocalServer, checking the
 * listed videos in order and the exceptions raised for unreadable or missing pages.
 */
using System.Net;
using VideoExtractor.Facebook;
using VideoExtractor.Models;
using VideoExtractor.Vimeo;

public class VideoExtractorTests
{
    static readonly LocalServer Web = LocalServer.Web;

    [Fact]
    public async Task Vimeo_lists_the_progressive_files_of_a_link_or_an_id()
    {
        Web.Add("/video/101", """<script>var config = {"cdn_url":"x","request":{"files":{"progressive":[{"mime":"video/mp4","url":"http://cdn.test/hd.mp4","width":1280,"height":720},{"mime":"video/webm","url":"http://cdn.test/sd.webm","width":640,"height":360},{"mime":"video/ogg","url":"http://cdn.test/o.ogv","width":320,"height":180}]}},"video":{"title":"Clip","thumbs":{}}};</script>""");

        // A full link, a bare id and a link with a query string are all expected to reach the same
        // /video/101 page.
        foreach (var link in new[] { "https://vimeo.com/101", "101", "https://vimeo.com/101?share=copy" })
        {
            var videos = (await new VimeoVideo(link).ExtractAsync()).ToList();
            // Order follows the progressive array, and the ogg entry, neither mp4 nor webm, comes
            // out as Unknown.
            Assert.Equal(new[] { "Clip Mp4 1280x720 http://cdn.test/hd.mp4", "Clip WebM 640x360 http://cdn.test/sd.webm", "Clip Unknown 320x180 http://cdn.test/o.ogv" },
                videos.Select(v => $"{v.Title} {v.VideoType} {v.Width}x{v.Height} {v.VideoUri}"));
        }
    }

    [Fact]
    public async Task Vimeo_pages_without_a_readable_config()
    {
        Web.Add("/video/102", "<html>no player here</html>");
        Web.Add("/video/103", """var c = {"cdn_url":"x","request":{"files": 5}};""");

        // A page without a config yields nothing, a files value that is not an object throws
        // ParseException, and an unregistered id surfaces the HTTP failure.
        Assert.Empty(await new VimeoVideo("102").ExtractAsync());
        await Assert.ThrowsAsync<ParseException>(() => new VimeoVideo("103").ExtractAsync());
        await Assert.ThrowsAsync<HttpRequestException>(() => new VimeoVideo("104").ExtractAsync());
    }

    /// <summary>
    /// Emits one params/width/height chunk whose params value is URL-encoded JSON with one
    /// hd_src_no_ratelimit entry per url, or an empty object for null; height is width / 2, so 1280
    /// gives 640.
    /// </summary>
    static string Params(int width, params string[] urls) =>
        $"[[\"params\",\"{WebUtility.UrlEncode($"{{\"video_data\":{{\"progressive\":[{string.Join(",", urls.Select(url => url == null ? "{}" : $"{{\"hd_src_no_ratelimit\":\"{url}\"}}"))}]}}}}")}\"],[\"width\",\"{width}\"],[\"height\",\"{width / 2}\"]].forEach(f);";

    [Fact]
    public async Task Facebook_lists_one_video_per_address()
    {
        Web.Add("/clips/videos/7", "<title id=\"pageTitle\">Party</title><script>" +
            Params(1280, "http://cdn.test/a.mp4") + Params(640, "http://cdn.test/a.mp4") + Params(640, "http://cdn.test/b.mp4") +
            Params(320, "http://cdn.test/c.mp4", null, "http://cdn.test/d.mp4") + Params(320) + "</script>");

        var videos = await new FacebookVideo("http://www.facebook.com/clips/videos/7").ExtractAsync();

        // a.mp4 is listed once, at 1280 where it appears first; empty entries add nothing, and c
        // and d both keep 320x160.
        Assert.Equal(new[] { "Party 1280x640 http://cdn.test/a.mp4", "Party 640x320 http://cdn.test/b.mp4", "Party 320x160 http://cdn.test/c.mp4", "Party 320x160 http://cdn.test/d.mp4" },
            videos.Select(v => $"{v.Title} {v.Width}x{v.Height} {v.VideoUri}"));
        // A photos path is refused by the constructor.
        Assert.Throws<ArgumentException>(() => new FacebookVideo("https://www.facebook.com/clips/photos/7"));
    }
}
