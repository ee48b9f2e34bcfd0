/*
 * Platform contract for saving images, reading a video's length, and trimming a millisecond range
 * of a video into a new file.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MediaGrabber.Services
{
    public interface IMediaService
    {
        void SaveImageFromByte(byte[] imageByte, string filename);

        void SaveImageFromByte(string filename);

        string VideoLength(string url);

        Task<bool> TrimAsync(int startMS, int lengthMS, string inputPath, string outputPath);
    }
}
