/*
 * Json.NET shape of Vimeo video info: its title and its thumbs object.
 */
using Newtonsoft.Json;

namespace VideoExtractor.Vimeo
{
    class VideoInfo
    {

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("thumbs")]
        public Thumbs Thumbs { get; set; }

    }
}
