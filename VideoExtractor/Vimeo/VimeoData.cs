/*
 * Holds the Vimeo player configuration JSON as typed objects. Either constructor can be used; the
 * string one fills the instance through Generate. VimeoVideo uses it with the object text cut from
 * the player page.
 */
using Newtonsoft.Json;

namespace VideoExtractor.Vimeo
{
    class VimeoData
    {

        [JsonProperty("cdn_url")]
        public string CdnUrl { get; set; }

        [JsonProperty("view")]
        public int View { get; set; }

        [JsonProperty("request")]
        public Request Request { get; set; }

        [JsonProperty("player_url")]
        public string PlayerUrl { get; set; }

        [JsonProperty("video")]
        public VideoInfo Video { get; set; }

        [JsonProperty("build")]
        public Build Build { get; set; }

        [JsonProperty("embed")]
        public Embed Embed { get; set; }

        [JsonProperty("vimeo_url")]
        public string VimeoUrl { get; set; }

        [JsonProperty("user")]
        public User User { get; set; }

        public void Generate(string jsonSource)
        {
            // Deserializes into a temporary instance and copies all nine mapped properties onto
            // this one, so the existing object is filled in place; calling it again overwrites
            // every property.
            VimeoData v = JsonConvert.DeserializeObject<VimeoData>(jsonSource);
            this.CdnUrl = v.CdnUrl;
            this.Build = v.Build;
            this.Embed = v.Embed;
            this.PlayerUrl = v.PlayerUrl;
            this.Request = v.Request;
            this.User = v.User;
            this.Video = v.Video;
            this.View = v.View;
            this.VimeoUrl = v.VimeoUrl;
        }

        public VimeoData() { }
        public VimeoData(string source)
        {
            this.Generate(source);
        }
    }
}
