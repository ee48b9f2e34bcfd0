/*
 * Intro page shown modally; its close handler pops it off the modal stack, so the page beneath
 * shows again.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MediaGrabber.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IntroPage : ContentPage
    {
        public IntroPage()
        {
            InitializeComponent();
        }

        private async void btnClose_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }
    }
}
