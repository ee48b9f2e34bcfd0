/*
 * Declares Embed, a Vimeo class with no members.
 */
namespace VideoExtractor.Vimeo
{
    class Embed
    {
    }
}
