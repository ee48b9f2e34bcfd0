/*
 * Viewer fields read from Vimeo's player configuration JSON; Newtonsoft.Json fills each property
 * from the key named in its JsonProperty attribute when VimeoData is deserialized.
 */
using System;
using Newtonsoft.Json;

namespace VideoExtractor.Vimeo
{
    class User
    {

        [JsonProperty("liked")]
        public int Liked { get; set; }

        [JsonProperty("account_type")]
        public string AccountType { get; set; }

        [JsonProperty("progress")]
        public int Progress { get; set; }

        [JsonProperty("owner")]
        public int Owner { get; set; }

        [JsonProperty("watch_later")]
        public int WatchLater { get; set; }

        [JsonProperty("logged_in")]
        public int LoggedIn { get; set; }

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("mod")]
        public int Mod { get; set; }

    }
}
