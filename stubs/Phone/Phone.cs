// Stand-in for the phone: a terminal that starts Media Grab as Xamarin.Forms would and shows its pages.
// It makes a throwaway sandbox folder for the app (HOME, and XDG_DATA_HOME inside it) unless one is named,
// then reads commands, one a line; when the app asks something, the next line is the answer.
using System.Collections.Concurrent;
using MediaGrabber;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

public static class Phone
{
    const string Help = "commands: show | tab Home|Editor|About | type TEXT | tap NAME-OR-TEXT | clip TEXT | quit";

    public static void Main(string[] args) => Run(args.Length > 0 ? args[0] : null);

    public static void Run(string sandbox)
    {
        sandbox = Directory.CreateDirectory(sandbox ?? Directory.CreateTempSubdirectory("mediagrab-phone").FullName).FullName;
        Environment.SetEnvironmentVariable("HOME", sandbox);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(sandbox, "data")).FullName);
        Console.WriteLine($"Media Grab on a stand-in phone; sandbox {sandbox}; {Help}");
        var previous = SynchronizationContext.Current;
        var loop = new MainLoop();
        SynchronizationContext.SetSynchronizationContext(loop);
        Shell shell = null;
        loop.Do(() => { shell = (Shell)new App().MainPage; shell.ShowTab(shell.Tabs.First()); });
        loop.Do(() => Show(Top(shell)));
        string line;
        while ((line = Console.ReadLine()) != null && line != "quit")
        {
            var command = line.Split(' ', 2);
            loop.Do(() => Execute(shell, command[0], command.Length > 1 ? command[1] : ""));
        }
        SynchronizationContext.SetSynchronizationContext(previous);
    }

    static Page Top(Shell shell) => shell.Navigation.ModalStack.LastOrDefault() ?? shell.CurrentPage;

    static IEnumerable<Element> Visible(Element element) =>
        element.Items.Where(child => child is not VisualElement { IsVisible: false }).SelectMany(child => new[] { child }.Concat(Visible(child)));

    static void Execute(Shell shell, string command, string argument)
    {
        var visible = Visible(Top(shell)).ToList();
        switch (command)
        {
            case "show":
                Show(Top(shell));
                break;
            case "tab":
                shell.ShowTab(shell.Tabs.First(tab => tab.Title == argument));
                break;
            case "type":
                var entry = visible.OfType<Entry>().First();
                entry.Focus();
                entry.Text = argument;
                break;
            case "tap":
                var target = visible.FirstOrDefault(e => e.StyleId == argument || (e as Button)?.Text == argument || (e as Span)?.Text == argument);
                if (target is Button button) button.SendClicked();
                else if (target is Span span) foreach (var tap in span.Items.OfType<TapGestureRecognizer>()) tap.SendTapped();
                else Console.WriteLine($"nothing to tap: {argument}");
                break;
            case "clip":
                Clipboard.SetTextAsync(argument);
                break;
            default:
                Console.WriteLine(Help);
                break;
        }
    }

    static void Show(Page page)
    {
        Console.WriteLine($"== {page.GetType().Name} ==");
        foreach (var element in Visible(page))
        {
            var name = element.StyleId == null ? "" : $" {element.StyleId}";
            var shown = element switch
            {
                Label { Text: not null } label => $"label{name}: {label.Text}",
                Span span => $"span{name}: {span.Text}",
                Entry entry => $"entry{name}: {entry.Text}",
                Button button => $"button{name}: {button.Text}",
                MediaElement { Source: not null } video => $"video: {video.Source.File} ({video.Duration?.TotalSeconds:0.#} s, {video.CurrentState})",
                _ => null,
            };
            if (shown != null) Console.WriteLine("  " + shown);
        }
    }

    // The phone's main thread: runs what is posted to it, and after each command waits until the async
    // handlers that the command started (they report to this context) have finished.
    class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new();
        int running;

        /// <summary>
        /// The base SynchronizationContext hands posted work to the thread pool. Post here only
        /// queues it, and the work runs when Do drains the queue on the calling thread.
        /// </summary>
        public override void Post(SendOrPostCallback callback, object state) => queue.Add(() => callback(state));
        /// <summary>
        /// The base OperationStarted and OperationCompleted do nothing. Here they count pending
        /// async void handlers, and Do keeps waiting while that count is above zero.
        /// </summary>
        public override void OperationStarted() => Interlocked.Increment(ref running);

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref running);
            queue.Add(() => { });
        }

        public void Do(Action action)
        {
            queue.Add(action);
            while (queue.TryTake(out var next, Volatile.Read(ref running) > 0 ? Timeout.Infinite : 0))
            {
                try { next(); }
                catch (Exception e) { Console.WriteLine($"[crash] {e}"); }
            }
        }
    }
}
