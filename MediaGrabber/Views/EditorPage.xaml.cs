/*
 * Code-behind for an editor page that hides the shell navigation bar, takes its view model from
 * BindingContext and routes button taps to it. Both share handlers copy the video's length into
 * the view model and pause playback before running a command. The play/pause button flips a local
 * flag that stands in for playback state.
 */
using System;
using System.Diagnostics;
using MediaGrabber.Helpers;
using MediaGrabber.Models;
using MediaGrabber.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;

namespace MediaGrabber.Views
{
    public partial class EditorPage : ContentPage
    {
        /// <summary>
        /// Changes only through taps on the control button; it starts false, so the first tap
        /// plays.
        /// </summary>
        private Boolean _isPlaying;
         private EditorViewModel _vm;

        public EditorPage()
        {
            InitializeComponent();
            Shell.SetNavBarIsVisible(this, false);

            // Read after InitializeComponent so any context it assigns is in place; null if the
            // context is not an EditorViewModel.
            _vm = BindingContext as EditorViewModel;
            if (Device.RuntimePlatform == Device.iOS)
            {
                // On iOS only, the intro page is pushed modally at construction; the call is not
                // awaited.
                Shell.Current.Navigation.PushModalAsync(new IntroPage());
            }

        }

        private void btnShareToApp_Clicked(object sender, EventArgs e)
        {
            try
            {
                AnalyticsHelper.LogUsage("EditorShare");
                // Duration.Value throws when the video has no duration, so the catch shows the
                // alert and the command does not run.
                _vm.VideoDuration = videoElement.Duration.Value.TotalSeconds;
                videoElement.Pause();
                _vm.ShareCommand.Execute(null);
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.Alert("Please select a valid video to share.");
            }
        }

        private void btnShareTrimmed_Clicked(object sender, EventArgs e)
        {
            try
            {
                AnalyticsHelper.LogUsage("EditorShareTrimmed");
                _vm.VideoDuration = videoElement.Duration.Value.TotalSeconds;
                videoElement.Pause();
                _vm.SplitShareCommand.Execute(null);
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.Alert("Please select a valid video to split.");
            }
        }

        private void btnControlVideo_Clicked(object sender, EventArgs e)
        {
            CommonHelpers.HapticFeedback();
            AnalyticsHelper.LogUsage("EditorVideoClicked");

            try
            {
                if (_isPlaying == true)
                {
                    videoElement.Pause();
                }
                else
                {
                    videoElement.Play();
                }

                // Flipped only after Play or Pause returns, so an exception leaves the flag
                // unchanged.
                _isPlaying = !_isPlaying;
            }

            catch (Exception ex)
            {
                Debug.WriteLine("Exception playing/pausing video: " + ex.ToString());
            }
        }
    }
}
