/*
 * The assembly attribute registers MediaService with the Xamarin.Forms DependencyService, so
 * callers obtain it from there. VideoLength and TrimAsync both go through Run, which starts
 * ffprobe or ffmpeg from PATH, reads all of its standard output and waits for it to exit. The save
 * methods only touch files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using MediaGrabber.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(MediaService))]
namespace MediaGrabber.Services
{
    // Saves, measures and trims videos with ffmpeg and ffprobe.
    public class MediaService : IMediaService
    {
        public void SaveImageFromByte(byte[] imageByte, string filename)
        {
            // DoNotVerify gives the videos path even when the folder does not exist yet, and
            // CreateDirectory then makes it or leaves it as it is.
            var folder = Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.MyVideos, Environment.SpecialFolderOption.DoNotVerify));
            // Only the extension of filename is kept; the rest of the name comes from the local
            // time, to the millisecond.
            File.WriteAllBytes(Path.Combine(folder.FullName, $"MediaGrab_{DateTime.Now:yyyyMMdd_HHmmss_fff}{Path.GetExtension(filename)}"), imageByte);
        }

        public void SaveImageFromByte(string filename)
        {
            SaveImageFromByte(File.ReadAllBytes(filename), filename);
        }

        public string VideoLength(string url)
        {
            // With -v error, messages go to standard error, which is not captured, so a failure
            // gives an empty string. A success gives the seconds as text, such as 35.000000.
            return Run("ffprobe", $"-v error -show_entries format=duration -of csv=p=0 \"{url}\"").Output.Trim();
        }

        public async Task<bool> TrimAsync(int startMS, int lengthMS, string inputPath, string outputPath)
        {
            // The ms suffix makes ffmpeg read both values as milliseconds, so 1500 and 500 cut
            // from 1.5 s to 2.0 s; -y overwrites outputPath.
            var result = await Task.Run(() => Run("ffmpeg", $"-v error -y -ss {startMS}ms -i \"{inputPath}\" -t {lengthMS}ms \"{outputPath}\""));
            return result.ExitCode == 0 && new FileInfo(outputPath).Length > 0;
        }

        static (int ExitCode, string Output) Run(string program, string arguments)
        {
            using (var process = Process.Start(new ProcessStartInfo(program, arguments) { RedirectStandardOutput = true, UseShellExecute = false }))
            {
                // Reading the output to its end before WaitForExit keeps a full pipe from stalling
                // the child while this thread waits.
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, output);
            }
        }
    }
}
