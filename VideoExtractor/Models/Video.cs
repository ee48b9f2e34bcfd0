/*
 * Immutable description of one playable stream: its title, container and audio kind, absolute URL,
 * and dimensions.
 */
using System;

namespace VideoExtractor.Models
{
    public class Video
    {
        public VideoType VideoType { get; private set; }

        public AudioType AudioType { get; private set; }

        public Uri VideoUri { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public int Resolution { get; private set; }

        public string Title { get; private set; }

        public Video(string title, VideoType vType, AudioType aType, string vFile, int w, int h, int resolution = 0)
        {

            this.Title = title;
            this.VideoType = vType;
            this.AudioType = aType;
            // A relative or malformed URL makes the constructor throw.
            this.VideoUri = new Uri(vFile, UriKind.Absolute);
            this.Width = w;
            this.Height = h;
            this.Resolution = resolution;

            // Zero means no resolution was given, so width stands in: w = 1280 with resolution = 0
            // gives Resolution 1280.
            if (resolution == 0)
            {
                this.Resolution = this.Width;
            }
        }
    }
}
