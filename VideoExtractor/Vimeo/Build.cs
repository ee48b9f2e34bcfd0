/*
 * Declares Build, a Vimeo class with no members.
 */
namespace VideoExtractor.Vimeo
{
    class Build
    {
    }
}
