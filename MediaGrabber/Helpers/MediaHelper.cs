/*
 * Media utilities. SplitVideo asks the user for a clip length, cuts the source video into
 * consecutive clips through the platform IMediaService, and shares all the clips that were cut in
 * one share request. CleanDirectory empties the local application data folder, and CaptionVideo
 * does nothing. SplitVideo expects a path containing "temp.mp4", because each clip path is built
 * by replacing that text with a numbered name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MediaGrabber.Services;
using MediaGrabber.Views;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MediaGrabber.Helpers
{
    public static class MediaHelper
    {
        public static async Task SplitVideo(string fileName, double videoDuration)
        {
            try
            {
                // A short video only triggers a toast; the method still goes on to the interval
                // prompt.
                if (videoDuration <= 16)
                {
                    UserDialogs.Instance.Toast($"Your video is {Math.Floor(videoDuration)} seconds, it has to be more than 20 seconds long.", TimeSpan.FromSeconds(5));
                }

                int intervals = 0;
                // The cancel and destructive buttons are both labelled Cancel, so either choice
                // falls to the else branch and exits.
                var action = await UserDialogs.Instance.ActionSheetAsync("Split Video", "Cancel", "Cancel", null, "15 Seconds", "30 Seconds", "60 Seconds");
                var lengthPerClip = 15000;

                if (action == "15 Seconds")
                {
                    lengthPerClip = 15000; //15 secs
                }
                else if (action == "30 Seconds")
                {
                    lengthPerClip = 30000; //30 secs
                }
                else if (action == "60 Seconds")
                {
                    lengthPerClip = 60000; //60 secs
                }
                else
                {
                    UserDialogs.Instance.Toast("No split interval was selected.");
                    return;
                }

                var ext = Device.RuntimePlatform == Device.iOS ? "mov" : "mp4";
                var files = new List<ShareFile>();

                // The clip count rounds up so that a trailing partial clip is included. For
                // example, 95 s at 30 s per clip gives ceil(3.17) = 4 clips, starting at 0, 30000,
                // 60000 and 90000 ms.
                var loopTimes = Math.Ceiling(videoDuration / (lengthPerClip / 1000));
                // A zero or negative duration produces no clips and no share sheet.
                if (loopTimes > 0)
                {
                    using (UserDialogs.Instance.Loading("Splitting Video..."))
                    {
                        for (var i = 0; i < loopTimes; i++)
                        {
                            var tmp = fileName.Replace("temp.mp4", $"temp_{i}.{ext}");
                            var result = await DependencyService.Get<IMediaService>().TrimAsync(intervals, lengthPerClip, fileName, tmp);

                            // The start offset advances even when a trim fails, so later clips
                            // keep their positions.
                            intervals += lengthPerClip;

                            if (result)
                            {
                                files.Add(new ShareFile(tmp) { FileName = $"temp_{i}.{ext}", ContentType = "video/" + ext });
                            }
                        }

                        await Share.RequestAsync(new ShareMultipleFilesRequest
                        {
                            Title = $"Files",
                            Files = files
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, from trimming through sharing, ends in this same alert.
                await UserDialogs.Instance.AlertAsync($"Cannot split this video at the moment, please use the share button instead.", "Error");
            }
        }

        public static void CleanDirectory()
        {
            try
            {
                // Deletes every file and, recursively, every subdirectory. Any exception silently
                // stops the cleanup and leaves the remaining items in place.
                var folder = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));

                foreach (var file in folder.GetFiles())
                {
                    file.Delete();
                }

                foreach (DirectoryInfo subDirectory in folder.GetDirectories())
                {
                    subDirectory.Delete(true);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void CaptionVideo()
        {
        }
    }
}
