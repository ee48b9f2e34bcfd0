/*
 * Downloads a file over HTTP by splitting it into byte ranges fetched in parallel, then joining
 * them back together in memory. A HEAD request first reads Content-Length, and the ranges are
 * computed from it. Each range is written to its own temp file, and the temp files are read back
 * in start order into a MemoryStream whose bytes end up in DownloadResult.ActualFile. Any failure
 * along the way makes Download return null, so callers must check for it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Threading;
using System.Threading.Tasks;

namespace MediaGrabber.Helpers
{
    public static class Downloader
    {
        /// <summary>
        /// Process-wide ServicePointManager settings: skip the 100-Continue handshake, allow up to
        /// 100 connections per host so parallel range requests are not queued, and drop idle
        /// connections after one second.
        /// </summary>
        static Downloader()
        {
            ServicePointManager.Expect100Continue = false;
            ServicePointManager.DefaultConnectionLimit = 100;
            ServicePointManager.MaxServicePointIdleTime = 1000;
        }

        public static DownloadResult Download(string fileUrl, string destinationFolderPath, int numberOfParallelDownloads = default, bool validateSSL = default)
        {
            try
            {
                // This replaces the certificate callback for every request in the process, not
                // only this download; the callback accepts a certificate only when there are no
                // policy errors.
                if (!validateSSL)
                    ServicePointManager.ServerCertificateValidationCallback = (o, certificate, chain, errors) => errors == SslPolicyErrors.None;

                var fileUri = new Uri(fileUrl);
                // The target name is the last path segment of the URL.
                var filePath = Path.Combine(destinationFolderPath, fileUri.Segments.Last());

                var result = new DownloadResult { FilePath = filePath };

                // Zero or a negative value means one range per processor core.
                if (numberOfParallelDownloads <= 0)
                    numberOfParallelDownloads = Environment.ProcessorCount;

                var webRequest = WebRequest.Create(fileUrl);
                webRequest.Method = "HEAD";
                long responseLength;

                using (var webResponse = webRequest.GetResponse())
                {
                    // Throws if the server omits Content-Length, which lands in the catch and
                    // yields a null result.
                    responseLength = long.Parse(webResponse.Headers.Get("Content-Length"));
                    result.Size = responseLength;
                }

                if (File.Exists(filePath)) File.Delete(filePath);

                using (var destinationStream = new MemoryStream())
                {
                    var tempFilesDictionary = new ConcurrentDictionary<long, string>();

                    var readRanges = new List<Range>();

                    // Example: 1003 bytes in 4 parts gives a step of 250, so this loop makes
                    // ranges 0-249, 250-499 and 500-749, and the final range below, 750-1002,
                    // takes the remainder. Bounds are inclusive, as HTTP Range expects.
                    for (var chunk = 0; chunk < numberOfParallelDownloads - 1; chunk++)
                    {
                        var range = new Range
                        {
                            Start = chunk * (responseLength / numberOfParallelDownloads),
                            End = ((chunk + 1) * (responseLength / numberOfParallelDownloads)) - 1
                        };
                        readRanges.Add(range);
                    }

                    // With a single download the loop adds nothing, and this range covers the
                    // whole file starting at 0.
                    readRanges.Add(new Range
                    {
                        Start = readRanges.Any() ? readRanges.Last().End + 1 : 0,
                        End = responseLength - 1
                    });

                    var downloadStartTime = DateTime.Now;
                    var count = 0;
                    Parallel.ForEach(readRanges, new ParallelOptions { MaxDegreeOfParallelism = numberOfParallelDownloads }, readRange =>
                    {
                        var httpWebRequest = WebRequest.Create(fileUrl) as HttpWebRequest;
                        httpWebRequest.Method = "GET";
                        httpWebRequest.AddRange(readRange.Start, readRange.End);

                        using (var httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse)
                        {
                            var tempFilePath = Path.GetTempFileName();
                            using (var fileStream = new FileStream(tempFilePath, FileMode.Create, FileAccess.Write, FileShare.Write))
                            {
                                httpWebResponse.GetResponseStream().CopyTo(fileStream);
                                // Keyed by range start so the pieces can be reassembled in order
                                // whichever thread finished first.
                                tempFilesDictionary.TryAdd(readRange.Start, tempFilePath);
                            }
                        }

                        Interlocked.Increment(ref count);
                    });

                    // If any range throws, Parallel.ForEach raises and the method returns null, so
                    // on success this equals the number of ranges.
                    result.ParallelDownloads = count;
                    result.TimeTaken = DateTime.Now.Subtract(downloadStartTime);

                    foreach (var tempFile in tempFilesDictionary.OrderBy(b => b.Key))
                    {
                        var tempFileBytes = File.ReadAllBytes(tempFile.Value);
                        destinationStream.Write(tempFileBytes, 0, tempFileBytes.Length);
                        File.Delete(tempFile.Value);
                    }

                    result.ActualFile = ToBytes(destinationStream);
                    return result;
                }
            }
            catch (Exception ex)
            {

                return null;
            }

        }




        /// <summary>
        /// The input must be a MemoryStream; any other stream type throws on the cast.
        /// </summary>
        public static byte[] ToBytes(Stream input) => ((MemoryStream)input).ToArray();



    }

    class Range
    {
        public long Start { get; set; }
        public long End { get; set; }
    }

    public class DownloadResult
    {
        public long Size { get; set; }
        public string FilePath { get; set; }
        public byte[] ActualFile { get; set; }
        public TimeSpan TimeTaken { get; set; }
        public int ParallelDownloads { get; set; }
    }
}
