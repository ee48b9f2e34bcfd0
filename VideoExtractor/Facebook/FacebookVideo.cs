/*
 * Pulls direct MP4 links out of a Facebook video page. The constructor checks the URL against a
 * pattern and keeps the whole URL in Id. ExtractAsync downloads that page and takes the title from
 * the pageTitle element. It then parses every embedded params array and turns each progressive
 * hd_src_no_ratelimit link into a Video, skipping links it has already collected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using VideoExtractor.Helpers;
using VideoExtractor.Models;
using Newtonsoft.Json.Linq;

namespace VideoExtractor.Facebook
{
    public class FacebookVideo : IVideo
    {
        string Title { get; set; }
        public string Id { get; set; }
        public FacebookVideo(string videoUrl)
        {
            // Accepts an optional http or https scheme, an optional www, a facebook.com or fb.com
            // host, and either video.php?v=digits or any path ending in /videos/digits; the whole
            // string must match.
            if(new Regex(@"^((?:https?://|)(?:www\.|)(?:facebook|fb)\.com/(?:video\.php\?v=(\d+)|.*?/videos/(\d+)))$", RegexOptions.IgnoreCase).IsMatch(videoUrl))
            {
                Id = videoUrl;
            }
            else
            {
                throw new ArgumentException("Facebook video url invalid", "videoUrl");
            }
        }
        public async Task<IEnumerable<Video>> ExtractAsync()
        {
            if (!string.IsNullOrEmpty(Id))
            {
                var sourceText = await HttpHelper.GetStringAsync(Id);
                var match = Regex.Match(sourceText, "<title id=\"pageTitle\">(.*?)</title>");
                if (match.Success)
                {
                    Title = match.Groups[1].Value;
                }
                var list = new List<Video>();
                // Each match is an array of name/value pairs whose values are URL-encoded; the
                // lazy match ends at the first ]] that comes before .forEach.
                var arr = Regex.Matches(sourceText, "(\\[\\[\"params\".*?\\]\\])\\.forEach");
                foreach (Match arrMatch in arr)
                {
                    string url = "";
                    JArray array = JArray.Parse(arrMatch.Groups[1].Value);
                    var dicData = new Dictionary<string, string>();
                    foreach (JToken t in array)
                    {
                        if (t.Type == JTokenType.Array)
                        {
                            // A name repeated within one array makes Add throw.
                            dicData.Add(t[0].Value<string>(), WebUtility.UrlDecode(t[1].Value<string>()));
                        }
                    }
                    var jParam = JObject.Parse(dicData["params"]);
                    // A missing width or height key throws; every link from this array gets these
                    // same dimensions.
                    int qWidth = int.Parse(dicData["width"]);
                    int qHeight = int.Parse(dicData["height"]);
                    foreach (var t in jParam["video_data"]["progressive"])
                    {
                        url = t["hd_src_no_ratelimit"]?.Value<string>();
                        if (!string.IsNullOrEmpty(url) && !list.Any(x => x.VideoUri.OriginalString.Equals(url)))
                        {
                            list.Add(new Video(Title, VideoType.Mp4, AudioType.Unknown, url, qWidth, qHeight));
                        }
                    }
                }
                return list;
            }
            else
            {
                // Gives null, not an empty list, when Id is null or empty.
                return null;
            }
        }

    }
}
