/*
 * Enumerates four social media platforms: Instagram, Twitter, Facebook and Tiktok.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MediaGrabber.Views
{
    internal enum SocialMedia
    {
        Instagram,
        Twitter,
        Facebook,
        Tiktok
    }
}
