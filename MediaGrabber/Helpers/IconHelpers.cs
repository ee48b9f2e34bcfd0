namespace MediaGrabber.Helpers
{
    /// <summary>
    /// Glyph strings for an icon font, used as label text.
    /// </summary>
    public class IconHelpers
    {
        public static string Copyright = " \uf040";
        public static string Magnify = "\uf349";
        public static string VideoOffOutline = "\ufbdb";
        public static string RhombusSplit = "\ufa5e";

    }
}
