namespace VideoExtractor.Vimeo
{
    class Build1
    {
    }
}
