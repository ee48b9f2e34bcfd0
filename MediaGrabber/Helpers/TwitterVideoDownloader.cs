/*
 * Turns a tweet link into a direct MP4 video URL. getVideoId takes the status id from the link.
 * DownloadVideo reads Twitter API credentials stored as JSON under "twitterConfig" in secure
 * storage, sets them as the Tweetinvi credentials, fetches the tweet, and returns the first MP4
 * variant of its first media item, or null.
 */
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Tweetinvi;
using Tweetinvi.Models;
using Xamarin.Essentials;

namespace MediaGrabber.Helpers
{
    public static class TwitterVideoDownloader
    {
        public static string getVideoId(string link)
        {
            // Take, for example, ".../status/123/photo/1?s=20". The text after "status/" is cut at
            // "?", then split at "/", which yields "123".
            if (!link.Contains("status"))
            {
                return null;
            }

            if (link.Contains("?"))
            {
                link = link.Substring(link.IndexOf("status"));
                link = link.Substring(link.IndexOf("/") + 1);
                link = link.Substring(0, link.IndexOf("?"));
            }
            else
            {
                link = link.Substring(link.IndexOf("status"));
                link = link.Substring(link.IndexOf("/") + 1);

            }
            return link.Split('/')[0];

        }

        public static async Task<string> DownloadVideo(string videoUrl)
        {
            var twitterConfig = JsonConvert.DeserializeObject<TwitterAuthModel>(await SecureStorage.GetAsync("twitterConfig"));

            Auth.SetCredentials(
              new TwitterCredentials(twitterConfig.ConsumerKey,
              twitterConfig.ConsumerSecret,
              twitterConfig.AccessToken,
              twitterConfig.AccessTokenSecret));

            var tweet = Tweet.GetTweet(long.Parse(getVideoId(videoUrl)));

            if (tweet.Media.Count == 0) return null;

            return tweet.Media[0].VideoDetails?.Variants?.FirstOrDefault(c => c.ContentType.ToLower().Contains("mp4"))?.URL;
        }

        /// <summary>
        /// Returns the index of the (n+1)th occurrence of substr, or -1 if there is none; n = 0
        /// gives the first occurrence.
        /// </summary>
        static int ordinalIndexOf(string str, string substr, int n)
        {
            int pos = -1;
            do
            {
                pos = str.IndexOf(substr, pos + 1);
            } while (n-- > 0 && pos != -1);
            return pos;
        }
    }

    public class TwitterAuthModel
    {
        public string ConsumerKey { get; set; }
        public string ConsumerSecret { get; set; }
        public string AccessToken { get; set; }
        public string AccessTokenSecret { get; set; }
    }
}
