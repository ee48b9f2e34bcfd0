// Stand-in for Xamarin.Essentials, the device's services. SecureStorage and VersionTracking keep their data in
// files of the device's sandbox folder ($HOME), outside LocalApplicationData, which the app empties. Browser and
// Share print what they would open or share, Clipboard holds the text put there, MediaPicker asks the user for a
// file's path, Permissions are granted, and HapticFeedback does nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    static class DeviceFile
    {
        public static readonly object Lock = new();

        public static Dictionary<string, string> Read(string name)
        {
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), name);
            return File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
        }

        public static void Write(string name, Dictionary<string, string> values) =>
            File.WriteAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), name), JsonConvert.SerializeObject(values));
    }

    public static class SecureStorage
    {
        /// <summary>
        /// Unlike Xamarin.Essentials, which encrypts each value with the platform's key store, this
        /// stub writes keys and values as plain JSON.
        /// </summary>
        const string File = ".securestorage.json";

        public static Task<string> GetAsync(string key)
        {
            lock (DeviceFile.Lock)
                return Task.FromResult(DeviceFile.Read(File).TryGetValue(key, out var value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            lock (DeviceFile.Lock)
            {
                var values = DeviceFile.Read(File);
                // A null value is stored here, where Xamarin.Essentials throws
                // ArgumentNullException.
                values[key] = value;
                DeviceFile.Write(File, values);
            }
            return Task.CompletedTask;
        }
    }

    // The app's version is its assembly's: major.minor.build, and the revision is the build number.
    public static class VersionTracking
    {
        const string File = ".versiontracking.json";
        static Version Version => Application.Current.GetType().Assembly.GetName().Version;

        public static bool IsFirstLaunchEver { get; private set; }
        public static string CurrentVersion => Version.ToString(3);
        public static string CurrentBuild => Version.Revision.ToString();

        public static void Track()
        {
            lock (DeviceFile.Lock)
            {
                var values = DeviceFile.Read(File);
                IsFirstLaunchEver = values.Count == 0;
                values[CurrentVersion] = CurrentBuild;
                DeviceFile.Write(File, values);
            }
        }
    }

    public enum BrowserLaunchMode { SystemPreferred, External }

    public static class Browser
    {
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode = BrowserLaunchMode.SystemPreferred)
        {
            Console.WriteLine($"[browser] {uri}");
            return Task.CompletedTask;
        }
    }

    public static class Clipboard
    {
        static string text;

        public static Task<string> GetTextAsync() => Task.FromResult(text);

        public static Task SetTextAsync(string value)
        {
            text = value;
            return Task.CompletedTask;
        }
    }

    public class ShareFile
    {
        public ShareFile(string fullPath) => FullPath = fullPath;
        public string FullPath { get; }
        public string FileName { get; set; }
        public string ContentType { get; set; }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }
        public ShareFile File { get; set; }
    }

    public class ShareMultipleFilesRequest
    {
        public string Title { get; set; }
        public List<ShareFile> Files { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareFileRequest request) => RequestAsync(new ShareMultipleFilesRequest { Title = request.Title, Files = new List<ShareFile> { request.File } });

        public static Task RequestAsync(ShareMultipleFilesRequest request)
        {
            Console.WriteLine($"[share] {request.Title}: {string.Join(", ", request.Files.Select(f => f.FullPath))}");
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// The stub's options are empty, and no picker title is shown; Xamarin.Essentials'
    /// MediaPickerOptions carries a Title for the picker.
    /// </summary>
    public class MediaPickerOptions { }

    public class FileResult
    {
        readonly string path;
        public FileResult(string fullPath) => path = fullPath;
        public string FileName => Path.GetFileName(path);
        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(System.IO.File.OpenRead(path));
    }

    public static class MediaPicker
    {
        public static Task<FileResult> PickVideoAsync(MediaPickerOptions options = null)
        {
            Console.WriteLine("[pick video] path of the video?");
            var path = Console.ReadLine()?.Trim();
            return Task.FromResult(string.IsNullOrEmpty(path) ? null : new FileResult(path));
        }
    }

    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted }

    public static class Permissions
    {
        public abstract class BasePermission
        {
            public Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);
            public Task<PermissionStatus> RequestAsync() => Task.FromResult(PermissionStatus.Granted);
        }

        public class StorageWrite : BasePermission { }
        public class Photos : BasePermission { }
    }

    public enum HapticFeedbackType { Click, LongPress }

    public static class HapticFeedback
    {
        public static void Perform(HapticFeedbackType type = HapticFeedbackType.Click) { }
    }

    public class FeatureNotSupportedException : NotSupportedException { }
}
