/*
 * Serves the files of a new temporary folder over HTTP on a loopback port until it is disposed.
 * The constructor finds a free port by briefly binding a TCP listener to port 0. It then starts an
 * HttpListener on that port and hands requests to one background thread. Put writes into the same
 * folder the thread reads on each request, so content can change between requests. Dispose closes
 * the listener, which ends the thread's wait for the next request, and deletes the folder with
 * everything put into it.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace MiteVel.Tests
{
    /// <summary>
    /// An HTTP server on 127.0.0.1 that serves the files of a folder, for the clients of the
    /// suite's outside servers.
    /// </summary>
    public sealed class LocalServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        public string Folder { get; }
        public string Url { get; }

        public LocalServer()
        {
            // Port 0 lets the system pick a free port; the probe is stopped right away so
            // HttpListener can take the same number.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Folder = Path.Combine(Path.GetTempPath(), "srv" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Url = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    // GetContext throws once Dispose has closed the listener, and returning then
                    // ends the background thread.
                    return;
                }
                // The path is taken relative to Folder after dropping the leading slash and
                // decoding escapes, so a request for /a%20b/c.txt reads Folder/a b/c.txt.
                string path = Path.Combine(Folder, Uri.UnescapeDataString(context.Request.Url.AbsolutePath.TrimStart('/')));
                if (File.Exists(path))
                {
                    byte[] data = File.ReadAllBytes(path);
                    context.Response.ContentLength64 = data.Length;
                    context.Response.OutputStream.Write(data, 0, data.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                // Closing the response sends it; a missing file gives status 404 with an empty
                // body.
                context.Response.Close();
            }
        }

        public void Put(string relativePath, string content)
        {
            string path = Path.Combine(Folder, relativePath);
            // Creating the parent folders lets relativePath name subfolders, as in "a/b.txt".
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
        }

        public void Dispose()
        {
            _listener.Close();
            Directory.Delete(Folder, true);
        }
    }
}
