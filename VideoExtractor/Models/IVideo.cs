/*
 * Common contract: an identifier plus asynchronous extraction of playable videos.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VideoExtractor.Models
{
    public interface IVideo
    {
        string Id { get; }
        Task<IEnumerable<Video>> ExtractAsync();
    }
}
