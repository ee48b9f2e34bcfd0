/*
 * One progressive Vimeo source as Json.NET reads it: its MIME type, address and pixel size, with
 * width and height left at 0 when absent.
 */
using Newtonsoft.Json;

namespace VideoExtractor.Vimeo
{
    class Progressive
    {

        [JsonProperty("mime")]
        public string Mime { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("width")]
        public int Width { get; set; }

        [JsonProperty("height")]
        public int Height { get; set; }

    }
}
