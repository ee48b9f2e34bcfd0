/*
 * Lists the progressive streams of a Vimeo video. The constructor reduces a Vimeo page URL to its
 * numeric id. ExtractAsync fetches the player page for that id, cuts out the configuration object
 * and stores it in Data and Thumbnail. It then maps each progressive file to a Video.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using VideoExtractor.Helpers;
using VideoExtractor.Models;

namespace VideoExtractor.Vimeo
{
    public class VimeoVideo : IVideo
    {

        public VimeoVideo(string id)
        {
            string pattern = @"^https?://(?:www\.)?vimeo.com/(?:channels/(?:\w+/)?|groups/([^/]*)/videos/|album/(\d+)/video/|)(\d+)(?:$|/|\?)";
            if (Regex.IsMatch(id, pattern))
            {
                Id = Regex.Match(id, pattern).Groups[3].Value;
            }
            else
            {
                Id = id;
            }
        }

        internal VimeoData Data { get; private set; }
        public string Id { get; }
        internal Thumbs Thumbnail { get; private set; }

        public async Task<IEnumerable<Video>> ExtractAsync()
        {
            try
            {
                string source = await HttpHelper.GetStringAsync("http://player.vimeo.com/video/" + Id);
                // Lazy and single-line, so it takes the text from {"cdn_url" to the first }}; even
                // across line breaks.
                string pattern = "({\"cdn_url\".*?}});";
                var match = Regex.Match(source, pattern, RegexOptions.Singleline);
                var list = new List<Video>();
                if (match.Success)
                {
                    this.Data = new VimeoData(match.Groups[1].Value);
                    this.Thumbnail = this.Data.Video.Thumbs;
                    list = Data.Request.Files.Progressive.Select(p => new Video(Data.Video.Title, Helper.ToVideoType(p.Mime), AudioType.Unknown, p.Url, p.Width, p.Height)).ToList();
                }
                // Empty when no configuration object is found.
                return list;
            }
            catch (System.Net.Http.HttpRequestException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other failure, including missing parts of the JSON, surfaces as
                // ParseException.
                throw new ParseException("Could not parse this video", ex);
            }
        }

    }
}
