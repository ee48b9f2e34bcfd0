using System;
using VideoExtractor.Facebook;
using VideoExtractor.Models;
using VideoExtractor.Vimeo;

// Lists the videos of a Vimeo link or id, or of a Facebook video link: dotnet run -- LINK
try
{
    // Any link containing "facebook.com" goes to FacebookVideo; everything else, bare ids
    // included, is treated as Vimeo.
    IVideo video = args[0].Contains("facebook.com") ? new FacebookVideo(args[0]) : new VimeoVideo(args[0]);
    foreach (var v in await video.ExtractAsync())
        Console.WriteLine($"{v.Title} | {v.VideoType} | {v.Width}x{v.Height} | {v.VideoUri}");
}
catch (Exception ex)
{
    Console.WriteLine(ex.Message);
}
