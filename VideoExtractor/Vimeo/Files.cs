/*
 * Json.NET shape of Vimeo's "files" object, of which only the "progressive" source list is read.
 */
using Newtonsoft.Json;

namespace VideoExtractor.Vimeo
{
    class Files
    {

        [JsonProperty("progressive")]
        public Progressive[] Progressive { get; set; }

    }
}
