/*
 * Builds the about screen: hides the Shell navigation bar, shows the running app version and the
 * current year, then picks a logo image file by platform.
 */
using Plugin.LatestVersion;
using System;
using System.ComponentModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MediaGrabber.Views
{
    [DesignTimeVisible(false)]
    public partial class AboutPage : ContentPage
    {

        public AboutPage()
        {
            InitializeComponent();
            Shell.SetNavBarIsVisible(this, false);
            version.Text = VersionTracking.CurrentVersion;
            // The year comes from the device clock each time the page is constructed.
            year.Text = DateTime.Now.Year.ToString();

            // Only iOS and Android get a logo here; other platforms keep whatever source
            // InitializeComponent left.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    {
                        imgLogo.Source = ImageSource.FromFile("appLogo");

                        break;
                    }

                case Device.Android:
                    {
                        imgLogo.Source = ImageSource.FromFile("icon.png");
                        break;
                    }
            }



        }
    }
}
