// Stand-in for Xamarin.CommunityToolkit: the MediaElement video player (it reads a file's length with ffprobe,
// from Debian's ffmpeg, and keeps its play state), MediaSource, InvertedBoolConverter and the XAML namespace
// http://xamarin.com/schemas/2020/toolkit, whose types live in Xamarin.CommunityToolkit.UI.Views.
using System;
using System.Diagnostics;
using System.Globalization;
using Xamarin.CommunityToolkit.Core;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Core
{
    public class MediaSource
    {
        public string File { get; private set; }

        public static MediaSource FromFile(string file) => new MediaSource { File = file };
        public static implicit operator MediaSource(string file) => file == null ? null : FromFile(file);
    }
}

namespace Xamarin.CommunityToolkit.UI.Views
{
    public enum MediaElementState { Closed, Playing, Paused, Stopped }

    public class MediaElement : View
    {
        MediaSource source;
        public double Volume { get; set; }
        public TimeSpan? Duration { get; private set; }
        public MediaElementState CurrentState { get; private set; }

        public MediaSource Source
        {
            get => source;
            set
            {
                source = value;
                Duration = null;
                CurrentState = MediaElementState.Closed;
                if (value == null) return;
                // Unlike the toolkit, which opens media through the platform's player, this setter
                // blocks on an ffprobe run and reads only the file's length.
                var probe = Process.Start(new ProcessStartInfo("ffprobe", $"-v quiet -show_entries format=duration -of csv=p=0 \"{value.File}\"") { RedirectStandardOutput = true, UseShellExecute = false });
                var output = probe.StandardOutput.ReadToEnd();
                probe.WaitForExit();
                if (double.TryParse(output.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
                {
                    Duration = TimeSpan.FromSeconds(seconds);
                    CurrentState = MediaElementState.Stopped;
                }
            }
        }

        /// <summary>
        /// These only change CurrentState, and only once a length was read; nothing plays.
        /// </summary>
        public void Play() => CurrentState = Duration == null ? CurrentState : MediaElementState.Playing;
        public void Pause() => CurrentState = Duration == null ? CurrentState : MediaElementState.Paused;
        public void Stop() => CurrentState = Duration == null ? CurrentState : MediaElementState.Stopped;
    }

    public class InvertedBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(bool)value;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(bool)value;
    }
}
