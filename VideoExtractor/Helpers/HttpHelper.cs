/*
 * Sends every GET through one shared HttpClient; a non-success status throws HttpRequestException.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace VideoExtractor.Helpers
{
    static class HttpHelper
    {
        static readonly HttpClient Client = new HttpClient();

        public static Task<string> GetStringAsync(string url)
        {
            return Client.GetStringAsync(url);
        }
    }
}
