/*
 * Kinds a stream can be tagged with: none, audio or video.
 */
namespace VideoExtractor.Youtube
{
    public enum AdaptiveType
    {
        None,
        Audio,
        Video
    }
}
