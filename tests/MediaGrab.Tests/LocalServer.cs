/*
 * A module initializer gives the test process a sandbox HOME and sends every HttpClient through
 * LocalServer.Web. The server answers each connection on its own task, with one response per
 * connection, and closes it. Tests register bodies with Add and redirects with Redirect before the
 * code under test fetches them; both are keyed by exact path and query. Parallel tests are turned
 * off for the assembly because tests share this server, the environment variables and the console.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The tests' web: serves pages, files (with Range) and redirects on 127.0.0.1,
// by path, whatever host a request names: it is also every test's proxy, since the code's own addresses are fixed.
public sealed class LocalServer : IDisposable
{
    /// <summary>
    /// Created by the static initializer, so it is already listening when Start reads its Url.
    /// </summary>
    public static readonly LocalServer Web = new();

    /// <summary>
    /// Module initializers run when the test assembly loads, before any test, so every test starts
    /// with this HOME and proxy.
    /// </summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Start()
    {
        var sandbox = Directory.CreateTempSubdirectory("mediagrab-test").FullName;
        Environment.SetEnvironmentVariable("HOME", sandbox);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(sandbox, "data"));
        // HttpClient.DefaultProxy applies to every HttpClient without its own proxy. A plain http
        // request then reaches this server with the full address in its request line.
        HttpClient.DefaultProxy = new WebProxy(Web.Url);
    }

    /// <summary>
    /// Port 0 lets the system pick a free port; Url reads the chosen one back.
    /// </summary>
    readonly TcpListener listener = new(IPAddress.Loopback, 0);
    readonly Dictionary<string, byte[]> files = new();
    readonly Dictionary<string, string> redirects = new();

    public LocalServer()
    {
        listener.Start();
        _ = Task.Run(async () =>
        {
            // The accept loop never ends, and each client is answered on its own task so one slow
            // request does not hold up the rest.
            while (true) { var client = await listener.AcceptTcpClientAsync(); _ = Task.Run(() => Answer(client)); }
        });
    }

    public string Url => "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;

    public string Add(string path, string text) => Add(path, Encoding.UTF8.GetBytes(text));

    /// <summary>
    /// Adding the same path again replaces the earlier body; the full address is returned for use
    /// in pages.
    /// </summary>
    public string Add(string path, byte[] body) { files[path] = body; return Url + path; }

    public string Redirect(string path, string location) { redirects[path] = location; return Url + path; }

    void Answer(TcpClient client)
    {
        using (client)
        {
            var stream = client.GetStream();
            var head = new StringBuilder();
            // Reads the header one byte at a time until the blank line, appending each byte as a
            // char, so only ASCII headers arrive intact. Any request body is left unread, and a
            // connection that closes early gets no answer.
            while (!head.ToString().EndsWith("\r\n\r\n")) { var b = stream.ReadByte(); if (b < 0) return; head.Append((char)b); }
            var lines = head.ToString().Split("\r\n");
            var parts = lines[0].Split(' ');
            var path = parts[1].StartsWith('/') ? parts[1] : new Uri(parts[1]).PathAndQuery;
            var range = lines.FirstOrDefault(l => l.StartsWith("Range:", StringComparison.OrdinalIgnoreCase));
            string status = "404 Not Found", extra = "";
            byte[] body = [];
            // Redirects are checked first, so a path registered both ways redirects; a CONNECT
            // request is never served a file.
            if (redirects.TryGetValue(path, out var location)) { status = "302 Found"; extra = $"Location: {location}\r\n"; }
            else if (parts[0] != "CONNECT" && files.TryGetValue(path, out var file))
            {
                body = file; status = "200 OK";
                if (range != null)
                {
                    // Expects both ends of the range. For example, bytes=0-99 gives bounds 0 and
                    // 99, a Content-Range of bytes 0-99/LENGTH, and 100 bytes, because the slice
                    // end is exclusive at 100.
                    var bounds = range.Split('=')[1].Split('-').Select(long.Parse).ToArray();
                    extra = $"Content-Range: bytes {bounds[0]}-{bounds[1]}/{body.Length}\r\n";
                    body = body[(int)bounds[0]..(int)(bounds[1] + 1)]; status = "206 Partial Content";
                }
            }
            // Content-Length always matches the body. A HEAD request gets this header but no body.
            var answer = $"HTTP/1.1 {status}\r\n{extra}Content-Length: {body.Length}\r\nConnection: close\r\n\r\n";
            stream.Write(Encoding.ASCII.GetBytes(answer));
            if (parts[0] != "HEAD") stream.Write(body);
        }
    }

    public void Dispose() => listener.Stop();
}

// Runs the app on the stand-in phone (stubs/Phone) with a script of commands and answers, and returns what it printed.
public static class Run
{
    /// <summary>
    /// Built once per test run by ffmpeg as 35 seconds of test pattern, so ffmpeg must be on PATH.
    /// </summary>
    public static readonly byte[] Clip = Video(35);

    public static string Capture(Action action)
    {
        // Console.Out is process-wide, so while it is swapped anything printed from other threads
        // also lands here. The finally block restores it even when action throws.
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        // Each Home page refreshes its Twitter settings on a thread of its own, so that notice may land in any capture.
        return output.ToString().Replace("[loading] Refreshing...\n", "");
    }

    public static string Phone(string script, string sandbox = null)
    {
        // Phone.Run reads its commands from Console.In, so the script replaces standard input and
        // ends the run when it runs out.
        Console.SetIn(new StringReader(script));
        return Capture(() => global::Phone.Run(sandbox));
    }

    public static byte[] Video(int seconds)
    {
        var file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "clip.mp4");
        // lavfi's testsrc makes a 160x120 pattern at 10 frames a second for the given seconds. The
        // exit code is not checked before the file is read.
        Process.Start("ffmpeg", $"-v error -f lavfi -i testsrc=duration={seconds}:size=160x120:rate=10 -pix_fmt yuv420p {file}").WaitForExit();
        return File.ReadAllBytes(file);
    }
}
