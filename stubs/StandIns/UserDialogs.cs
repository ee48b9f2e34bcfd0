// Stand-in for Acr.UserDialogs: alerts, toasts and loading notices are printed; action sheets and confirms
// print their question and read the answer, a line, from standard input.
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public class ToastConfig
    {
        public ToastConfig(string message) => Message = message;
        public string Message { get; }
        public Color BackgroundColor { get; set; }
        public Color MessageTextColor { get; set; }
    }

    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        public void Alert(string message, string title = null) => Console.WriteLine($"[alert] {title}{(title == null ? "" : ": ")}{message}");

        public Task<bool> AlertAsync(string message, string title = null, string okText = null)
        {
            Alert(message, title);
            // Completes at once, without waiting for the alert to be dismissed as Acr.UserDialogs
            // does.
            return Task.FromResult(true);
        }

        public void Toast(string message, TimeSpan? dismissTimer = null) => Console.WriteLine($"[toast] {message}");

        public void Toast(ToastConfig config) => Toast(config.Message);

        public void ShowLoading(string title = null) => Console.WriteLine($"[loading] {title}");

        public IDisposable Loading(string title = null)
        {
            ShowLoading(title);
            // Disposing this hides nothing and prints nothing, while Acr.UserDialogs hides the
            // loading notice when it is disposed.
            return new CancellationTokenSource();
        }

        public Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
        {
            Console.WriteLine($"[choose] {title}: {string.Join(" | ", buttons)} | {cancel}");
            return Task.FromResult(Console.ReadLine()?.Trim() ?? cancel);
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = "Ok", string cancelText = "Cancel")
        {
            Console.WriteLine($"[confirm] {title}: {message} ({okText} | {cancelText})");
            return Task.FromResult(string.Equals(Console.ReadLine()?.Trim(), okText, StringComparison.OrdinalIgnoreCase));
        }
    }
}
