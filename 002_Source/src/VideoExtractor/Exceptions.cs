using System;

namespace VideoExtractor.Models
{
    public class VideoNotAvailableException : Exception
    {
        public VideoNotAvailableException() { }
        public VideoNotAvailableException(string message) : base(message) { }
    }
}
