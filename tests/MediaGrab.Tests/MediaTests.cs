/*
 * Checks saving, sharing, splitting and picking videos through Phone, and calls MediaService and
 * Downloader directly. Page is an Instagram-style page whose og:video:secure_url points at the
 * 35-second clip, and Grabbed loads it before running more commands. Length measures a file in
 * seconds with MediaService.VideoLength, which calls ffprobe.
 */
using MediaGrabber.Helpers;
using MediaGrabber.Services;

public class MediaTests
{
    static readonly LocalServer Web = LocalServer.Web;
    /// <summary>
    /// The inner Add registers /media.mp4 first and returns the address that goes into the meta
    /// tag.
    /// </summary>
    static readonly string Page = Web.Add("/instagram/media", $"<meta property=\"og:video:secure_url\" content=\"{Web.Add("/media.mp4", Run.Clip)}\">");

    static string Grabbed(string then, string sandbox = null) => Run.Phone($"tap Get Started\ntype {Page}\ntap btnDownload\n{then}", sandbox);

    /// <summary>
    /// Parses the seconds text that ffprobe prints, such as 35.000000, into 35.
    /// </summary>
    static double Length(string file) => double.Parse(new MediaService().VideoLength(file));

    [Fact]
    public void Save_adds_the_video_to_the_videos_folder()
    {
        var sandbox = Directory.CreateTempSubdirectory().FullName;
        // Each Save writes a file whose name is stamped to the millisecond, so two taps are
        // expected to leave two copies in sandbox/Videos.
        var output = Grabbed("tap Save\ntap Save\n", sandbox);

        Assert.Contains("[toast] Your video has been saved to Gallery...", output);
        Assert.Equal(2, Directory.GetFiles($"{sandbox}/Videos").Length);
        Assert.All(Directory.GetFiles($"{sandbox}/Videos"), file => Assert.Equal(Run.Clip, File.ReadAllBytes(file)));
    }

    [Fact]
    public void Share_hands_the_video_to_the_share_sheet()
    {
        var sandbox = Directory.CreateTempSubdirectory().FullName;

        Assert.Contains($"[share] Share Video: {sandbox}/data/temp.mp4\n", Grabbed("tap Share\n", sandbox));
    }

    [Fact]
    public void Split_share_cuts_the_video_into_clips_of_the_chosen_length()
    {
        var sandbox = Directory.CreateTempSubdirectory().FullName;
        // 15 Seconds answers the interval question. A 35 s clip in 15 s pieces gives 15, 15 and 5,
        // which makes three files, temp_0 to temp_2.
        var output = Grabbed("tap Split/Share\n15 Seconds\n", sandbox);

        Assert.Contains($"[share] Files: {sandbox}/data/temp_0.mp4, {sandbox}/data/temp_1.mp4, {sandbox}/data/temp_2.mp4\n", output);
        // The lengths are rounded because ffmpeg's cuts do not land on exact seconds.
        Assert.Equal(new[] { 15.0, 15, 5 }, Enumerable.Range(0, 3).Select(i => Math.Round(Length($"{sandbox}/data/temp_{i}.mp4"))));
        Assert.Contains("[toast] No split interval was selected.", Grabbed("tap Split/Share\nCancel\n"));
        // A direct trim from 1500 ms for 500 ms should give about 0.5 s, within 0.1.
        Assert.True(new MediaService().TrimAsync(1500, 500, $"{sandbox}/data/temp.mp4", $"{sandbox}/data/part.mp4").Result);
        Assert.Equal(0.5, Length($"{sandbox}/data/part.mp4"), 0.1);
        // The broken page's video is plain text, so splitting it should raise the error alert.
        var broken = Web.Add("/instagram/broken", $"<meta property=\"og:video:secure_url\" content=\"{Web.Add("/broken.mp4", "not a video")}\">");
        Assert.Contains("[alert] Error: Cannot split this video", Run.Phone($"tap Get Started\ntype {broken}\ntap btnDownload\ntap Split/Share\n"));
    }

    [Fact]
    public void Editor_browse_loads_a_picked_video_and_nothing_else()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllBytes($"{folder}/holiday.MOV", Run.Clip);
        File.WriteAllText($"{folder}/notes.txt", "not a video");
        // The line after tap Browse is the picked path. Splitting on the [pick video] marker
        // leaves the output after the first pick in item 1 and after the second in item 2.
        var output = Run.Phone($"tap Get Started\ntab Editor\ntap Browse\n{folder}/holiday.MOV\nshow\ntap Browse\n{folder}/notes.txt\nshow\n").Split("[pick video]");

        // The picked .MOV is expected as data/temp.mp4, stopped rather than playing, with the
        // share buttons shown.
        Assert.Matches(@"video: .*/data/temp.mp4 \(35 s, Stopped\)(.|\n)*Split/Share\n  button btnShareToApp: Share", output[1]);
        // A picked text file should leave no share buttons.
        Assert.DoesNotContain("Share", output[2]);
    }

    [Fact]
    public void Editor_shares_and_splits_the_whole_picked_video()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        // 75 s split at 30 s gives 30, 30 and 15, so three files are expected.
        File.WriteAllBytes($"{folder}/long.mp4", Run.Video(75));
        File.WriteAllText($"{folder}/broken.mp4", "not a video");
        // broken.mp4 has a video extension but holds text, so its split should draw the
        // valid-video alert.
        var output = Run.Phone($"tap Get Started\ntab Editor\ntap Browse\n{folder}/long.mp4\ntap Share\ntap Split/Share\n30 Seconds\ntap Browse\n{folder}/broken.mp4\ntap Split/Share\n");

        Assert.Matches(@"\[share\] Share Video: .*/data/temp.mp4\n", output);
        Assert.Matches(@"\[share\] Files: .*/data/temp_0.mp4, .*/data/temp_1.mp4, .*/data/temp_2.mp4\n", output);
        Assert.Contains("[alert] Please select a valid video to split.", output);
    }

    [Fact]
    public void Downloader_fetches_a_file_in_parallel_ranged_parts()
    {
        // Asks for four parallel parts; LocalServer answers each Range request with 206 and that
        // slice of the clip.
        var result = Downloader.Download(Web.Add("/parts/clip.mp4", Run.Clip), Path.GetTempPath(), 4);

        Assert.Equal(Run.Clip, result.ActualFile);
        Assert.Equal(Run.Clip.Length, result.Size);
        Assert.Equal(4, result.ParallelDownloads);
        // An unregistered path gets a 404, and Download is expected to return null.
        Assert.Null(Downloader.Download(Web.Url + "/parts/missing.mp4", Path.GetTempPath()));
    }
}
