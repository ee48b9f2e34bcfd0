/*
 * Audio codec labels attached to each extracted Video.
 */
namespace VideoExtractor.Models
{
    public enum AudioType
    {
        Aac,
        Mp3,
        Vorbis,
        Unknown
    }
}
