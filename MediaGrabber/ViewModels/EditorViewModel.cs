/*
 * Drives a video editor screen. The user picks a .mov or .mp4 video, which is copied to one fixed
 * file in local app data. That file can then be shared, or handed with its duration to MediaHelper
 * for splitting. IsVideoLoaded and VideoSource tell the view when the copied file is ready. Every
 * successful browse overwrites the same file, so share and split act on whatever that file holds.
 */
using MediaGrabber.Helpers;
using System;
using System.IO;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MediaGrabber.ViewModels
{
    public class EditorViewModel : BaseViewModel
    {
        /// <summary>
        /// Fixed path reused by every command; a picked .mov is still stored under this .mp4 name.
        /// </summary>
        string _fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "temp.mp4");

        private string _videoSource;
        private bool _isVideoLoaded;
        private ICommand _browseCommand;
        private ICommand _shareCommand;
        private ICommand _splitShareCommand;
        public EditorViewModel()
        {
        }

        public string VideoSource
        {
            get
            {
                return _videoSource;
            }
            set
            {
                _videoSource = value;
                OnPropertyChanged(nameof(VideoSource));
            }
        }

        /// <summary>
        /// Passed unchanged to SplitVideo; a plain property with no change notification.
        /// </summary>
        public double VideoDuration { get; set; }

        public bool IsVideoLoaded
        {
            get
            {
                return _isVideoLoaded;
            }
            set
            {
                _isVideoLoaded = value;
                OnPropertyChanged(nameof(IsVideoLoaded));
            }
        }

        public ICommand BrowseCommand => _browseCommand ?? (_browseCommand = new Command(ExecuteBrowseCommand));
        public ICommand ShareCommand => _shareCommand ?? (_shareCommand = new Command(ExecuteShareCommand));
        public ICommand SplitShareCommand => _splitShareCommand ?? (_splitShareCommand = new Command(ExecuteSplitShareCommand));

        /// <summary>
        /// Clears the loaded flag first, so a cancelled pick or a rejected file leaves the view in
        /// the not-loaded state. Exceptions are ignored with the same effect.
        /// </summary>
        private async void ExecuteBrowseCommand()
        {
            try
            {
                AnalyticsHelper.LogUsage("EditorBrowseClicked");
                MediaHelper.CleanDirectory();

                IsVideoLoaded = false;

                var myFile = await MediaPicker.PickVideoAsync(null);

                if (myFile != null)
                {
                    // A plain, case-insensitive suffix check on the name, so "MOV" and "Mp4" both
                    // pass.
                    if (myFile.FileName.EndsWith("mov", StringComparison.OrdinalIgnoreCase) ||
                        myFile.FileName.EndsWith("mp4", StringComparison.OrdinalIgnoreCase))
                    {
                        // The whole video is buffered in memory before being written out.
                        File.WriteAllBytes(_fileName, ReadFully(await myFile.OpenReadAsync()));

                        VideoSource = _fileName;
                        IsVideoLoaded = true;
                    }
                }
            }
            catch (Exception ex)
            {
            }

        }


        /// <summary>
        /// Shares the fixed file without checking IsVideoLoaded; errors are reported to Crashes and
        /// shown to the user.
        /// </summary>
        private async void ExecuteShareCommand()
        {
            try
            {
                HapticFeedback();

                await Share.RequestAsync(new ShareFileRequest
                {
                    Title = "Share Video",
                    File = new ShareFile(_fileName)
                });
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(ex.Message);
            }
        }

        private async void ExecuteSplitShareCommand()
        {
            AnalyticsHelper.LogUsage("EditorSplitVideo");
            await MediaHelper.SplitVideo(_fileName, VideoDuration);
        }



        /// <summary>
        /// Copies the stream in blocks of up to 16 KB until Read returns 0; for example, a 40 KB
        /// stream can take reads of 16, 16 and 8 KB plus a final zero read. The input stream is not
        /// disposed here.
        /// </summary>
        public static byte[] ReadFully(Stream input)
        {
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Uses the long-press pattern, unlike the click used by CommonHelpers; failures are
        /// ignored.
        /// </summary>
        void HapticFeedback()
        {
            try
            {
                Xamarin.Essentials.HapticFeedback.Perform(HapticFeedbackType.LongPress);
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Feature not supported on device
            }
            catch (Exception ex)
            {
                // Other error has occurred.
            }
        }

    }
}
