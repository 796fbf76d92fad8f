/*
 * Serves a folder on the loopback address over HTTP so that tests can download from it and count
 * each download. The constructor claims a free port, starts an HttpListener under the "/examples/"
 * prefix and starts a background thread that accepts requests and hands each one to the thread
 * pool. Each answer maps the URL path under the prefix onto the root folder, counts it under a
 * lock, then returns an HTML listing, the file's bytes or a 404. Hold and Release share one event
 * that makes the answer for a named file wait, and HeldFileRequested tells the test when that wait
 * begins.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace EvraRen.ExampleBrowser.Tests
{
    /// <summary>
    /// Serves a folder on this machine at http://127.0.0.1:port/examples/ as a plain web server does: a folder as its
    /// directory listing (sort links, parent link, one line per entry with its date and size), a file as its bytes.
    /// A file can be held back until released, to cancel its download.
    /// </summary>
    internal sealed class ExamplesServer : IDisposable
    {
        /// <summary>
        /// Started in the constructor; closing it in Dispose makes the pending GetContext throw,
        /// which ends the listening thread.
        /// </summary>
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _root;
        /// <summary>
        /// Request counts keyed by the unescaped path under the prefix, for example "a b/c.txt".
        /// The dictionary is shared by the pool threads and the test thread, so every access takes
        /// a lock on it.
        /// </summary>
        private readonly Dictionary<string, int> _requests = new Dictionary<string, int>();
        /// <summary>
        /// Starts set, so no file waits until Hold resets it.
        /// </summary>
        private readonly ManualResetEventSlim _release = new ManualResetEventSlim(true);
        /// <summary>
        /// Compared with the requested file's name only, so a file of that name in any subfolder is
        /// held.
        /// </summary>
        private string _heldFile;

        public ExamplesServer(string root)
        {
            _root = root;
            // The port is probed first because HttpListener prefixes need an explicit port.
            Uri = new Uri($"http://127.0.0.1:{FreePort()}/examples/");
            _listener.Prefixes.Add(Uri.AbsoluteUri);
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public Uri Uri { get; }

        public ManualResetEventSlim HeldFileRequested { get; } = new ManualResetEventSlim();

        /// <summary>
        /// Binding to port 0 makes the system pick an unused port. The listener is stopped at once
        /// so that HttpListener can bind the same port.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// The name is stored before the reset, so an answer that sees the event unset also sees
        /// the name.
        /// </summary>
        public void Hold(string fileName)
        {
            _heldFile = fileName;
            _release.Reset();
        }

        public void Release() => _release.Set();

        /// <summary>
        /// How often the file at the path under the examples folder was asked for.
        /// </summary>
        public int Requests(string relativePath)
        {
            lock (_requests)
            {
                return _requests.TryGetValue(relativePath, out int count) ? count : 0;
            }
        }

        /// <summary>
        /// Releases first so a held answer can finish before the listener closes.
        /// </summary>
        public void Dispose()
        {
            Release();
            _listener.Close();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    // GetContext throws once the listener is closed, which ends this loop.
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            // Url.AbsolutePath leaves out the query, so the sort links' "?C=...;O=..." still
            // return the same listing.
            string relativePath = Uri.UnescapeDataString(context.Request.Url.AbsolutePath.Substring(Uri.AbsolutePath.Length));
            lock (_requests)
            {
                // Monitor locks are re-entrant, so Requests can take the same lock again here.
                _requests[relativePath] = Requests(relativePath) + 1;
            }
            string path = Path.Combine(_root, relativePath);
            try
            {
                byte[] body;
                if (Directory.Exists(path))
                {
                    body = Encoding.UTF8.GetBytes(Listing(relativePath, path));
                    context.Response.ContentType = "text/html; charset=utf-8";
                }
                else if (File.Exists(path))
                {
                    if (Path.GetFileName(path) == _heldFile)
                    {
                        HeldFileRequested.Set();
                        // Waits at most 10 seconds and then sends the file anyway.
                        _release.Wait(10000);
                    }
                    body = File.ReadAllBytes(path);
                }
                else
                {
                    context.Response.StatusCode = 404;
                    body = new byte[0];
                }
                // Setting the length before writing sends a fixed Content-Length instead of
                // chunked transfer.
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client went away (a cancelled download).
            }
        }

        private string Listing(string relativePath, string folder)
        {
            var html = new StringBuilder();
            html.Append($"<html><head><title>Index of {Uri.AbsolutePath}{relativePath}</title></head><body>\n<pre>");
            html.Append("<a href=\"?C=N;O=D\">Name</a>   <a href=\"?C=M;O=A\">Last modified</a>   <a href=\"?C=S;O=A\">Size</a><hr>\n");
            html.Append($"<a href=\"{Uri.AbsolutePath}\">Parent Directory</a>                  -\n");
            // Ordinal order puts upper-case names before lower-case, so "B" comes before "a".
            foreach (string entry in Directory.GetFileSystemEntries(folder).OrderBy(e => e, StringComparer.Ordinal))
            {
                bool isFolder = Directory.Exists(entry);
                string name = Path.GetFileName(entry) + (isFolder ? "/" : "");
                string size = isFolder ? "-" : new FileInfo(entry).Length.ToString();
                // The slash is trimmed before escaping and added back afterwards, so a folder's
                // link keeps a literal trailing "/" while its name is still escaped.
                html.Append($"<a href=\"{Uri.EscapeDataString(name.TrimEnd('/'))}{(isFolder ? "/" : "")}\">{WebUtility.HtmlEncode(name)}</a>");
                html.Append($"   {Directory.GetLastWriteTime(entry):yyyy-MM-dd HH:mm}   {size}\n");
            }
            html.Append("<hr></pre>\n</body></html>\n");
            return html.ToString();
        }
    }
}
