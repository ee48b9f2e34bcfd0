// Stand-in for Tweetinvi, a small working replacement: Tweet.GetTweet fetches a tweet from the Twitter API v1.1
// (statuses/show, extended mode), signed with the credentials given to Auth.SetCredentials (OAuth 1.0a), at the
// address in the environment variable TWITTER_API (default https://api.twitter.com), and reads its media's video
// variants. Like Tweetinvi, it answers null for a request that fails.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Tweetinvi.Models;

namespace Tweetinvi.Models
{
    public class TwitterCredentials
    {
        public TwitterCredentials(string consumerKey, string consumerSecret, string accessToken, string accessTokenSecret)
        {
            ConsumerKey = consumerKey;
            ConsumerSecret = consumerSecret;
            AccessToken = accessToken;
            AccessTokenSecret = accessTokenSecret;
        }

        public string ConsumerKey { get; }
        public string ConsumerSecret { get; }
        public string AccessToken { get; }
        public string AccessTokenSecret { get; }
    }

    /// <summary>
    /// This ITweet declares only Media, unlike Tweetinvi's ITweet, which also carries the tweet's
    /// text, author and other fields.
    /// </summary>
    public interface ITweet
    {
        List<IMediaEntity> Media { get; }
    }

    public interface IMediaEntity
    {
        IVideoInformationEntity VideoDetails { get; }
    }

    public interface IVideoInformationEntity
    {
        IVideoEntityVariant[] Variants { get; }
    }

    public interface IVideoEntityVariant
    {
        string ContentType { get; }
        string URL { get; }
    }
}

namespace Tweetinvi
{
    public static class Auth
    {
        internal static TwitterCredentials Credentials { get; private set; }

        public static void SetCredentials(TwitterCredentials credentials) => Credentials = credentials;
    }

    public static class Tweet
    {
        static readonly HttpClient Client = new HttpClient();

        public static ITweet GetTweet(long id)
        {
            var url = (Environment.GetEnvironmentVariable("TWITTER_API") ?? "https://api.twitter.com").TrimEnd('/') + "/1.1/statuses/show.json";
            var query = new SortedDictionary<string, string> { ["id"] = id.ToString(), ["tweet_mode"] = "extended" };
            var request = new HttpRequestMessage(HttpMethod.Get, url + "?" + string.Join("&", query.Select(p => p.Key + "=" + p.Value)));
            request.Headers.TryAddWithoutValidation("Authorization", Sign(url, query));
            try
            {
                var response = Client.SendAsync(request).GetAwaiter().GetResult().EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<TweetData>(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
            }
            catch (HttpRequestException)
            {
                return null;
            }
        }

        static string Sign(string url, SortedDictionary<string, string> query)
        {
            var credentials = Auth.Credentials;
            var oauth = new SortedDictionary<string, string>(query)
            {
                ["oauth_consumer_key"] = credentials.ConsumerKey,
                ["oauth_nonce"] = Guid.NewGuid().ToString("N"),
                ["oauth_signature_method"] = "HMAC-SHA1",
                ["oauth_timestamp"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(),
                ["oauth_token"] = credentials.AccessToken,
                ["oauth_version"] = "1.0",
            };
            var signed = "GET&" + Uri.EscapeDataString(url) + "&" + Uri.EscapeDataString(string.Join("&", oauth.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value))));
            var key = Encoding.ASCII.GetBytes(Uri.EscapeDataString(credentials.ConsumerSecret) + "&" + Uri.EscapeDataString(credentials.AccessTokenSecret));
            using (var hmac = new HMACSHA1(key)) oauth["oauth_signature"] = Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(signed)));
            return "OAuth " + string.Join(", ", oauth.Where(p => p.Key.StartsWith("oauth_")).Select(p => $"{p.Key}=\"{Uri.EscapeDataString(p.Value)}\""));
        }

        class TweetData : ITweet
        {
            [JsonProperty("extended_entities")] public Entities Extended { get; set; }
            public List<IMediaEntity> Media => Extended?.Media?.Cast<IMediaEntity>().ToList() ?? new List<IMediaEntity>();
        }

        class Entities
        {
            [JsonProperty("media")] public List<MediaData> Media { get; set; }
        }

        class MediaData : IMediaEntity
        {
            [JsonProperty("video_info")] public VideoData Video { get; set; }
            public IVideoInformationEntity VideoDetails => Video;
        }

        class VideoData : IVideoInformationEntity
        {
            [JsonProperty("variants")] public VariantData[] Data { get; set; }
            public IVideoEntityVariant[] Variants => Data;
        }

        class VariantData : IVideoEntityVariant
        {
            [JsonProperty("content_type")] public string ContentType { get; set; }
            [JsonProperty("url")] public string URL { get; set; }
        }
    }
}
