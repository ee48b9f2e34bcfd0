/*
 * Maps a video MIME type to VideoType by exact, case-sensitive match; any other string, null
 * included, gives Unknown.
 */
using VideoExtractor.Models;

namespace VideoExtractor.Helpers
{
    static class Helper
    {
        public static VideoType ToVideoType(string mime)
        {
            switch (mime)
            {
                case "video/mp4": return VideoType.Mp4;
                case "video/webm": return VideoType.WebM;
                case "video/x-flv": return VideoType.Flash;
                case "video/3gpp": return VideoType.Mobile;
                default: return VideoType.Unknown;
            }
        }
    }
}
