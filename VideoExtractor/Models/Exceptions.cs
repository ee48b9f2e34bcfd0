/*
 * Exception types for videos that cannot be fetched and for page content that fails to parse,
 * keeping the inner cause.
 */
using System;

namespace VideoExtractor.Models
{
    public class VideoNotAvailableException : Exception
    {
        public VideoNotAvailableException() { }
        public VideoNotAvailableException(string message) : base(message) { }
    }

    public class ParseException : Exception
    {
        public ParseException(string message, Exception inner) : base(message, inner) { }
    }
}
