namespace MediaGrabber.Helpers
{
    public class IconHelpers
    {
        public static string Copyright = " \uf040";

    }
}
