/*
 * Type for Vimeo's "thumbs" object; having no members, it keeps none of that object's JSON
 * properties.
 */
namespace VideoExtractor.Vimeo
{
    class Thumbs
    {
    }
}
