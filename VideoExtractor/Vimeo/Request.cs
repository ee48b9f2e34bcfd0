/*
 * Root of the Vimeo JSON that Json.NET reads, keeping only its "files" object.
 */
using Newtonsoft.Json;

namespace VideoExtractor.Vimeo
{
    class Request
    {

        [JsonProperty("files")]
        public Files Files { get; set; }

    }
}
