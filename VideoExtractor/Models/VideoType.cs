/*
 * Container or delivery kinds a Video can be labelled with.
 */
namespace VideoExtractor.Models
{
    public enum VideoType
    {
        Mobile,
        Flash,
        Mp4,
        WebM,
        Unknown
    }
}
