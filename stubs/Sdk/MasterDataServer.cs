// Stands in for the game's master-data web server (the host that DataGetterFromMaster asks for
// http://data.example/json/game-version.json and .../game-master.json). It serves the files of a
// local data folder over plain HTTP on the loopback address, using System.Net.HttpListener:
// GET /json/<file> answers 200 with the bytes of <dataFolder>/json/<file> (application/json), and
// 404 when there is no such file. The engine's WWW maps the host data.example to this server.

using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace StandIns
{
    public sealed class MasterDataServer
    {
        const string JsonPathPrefix = "/json/";
        const string JsonContentType = "application/json; charset=utf-8";

        readonly HttpListener _listener;
        readonly string _jsonFolder;
        readonly Thread _thread;
        volatile bool _stopping;

        /// <summary>The TCP port the server listens on (127.0.0.1).</summary>
        public int Port { get; }

        MasterDataServer(HttpListener listener, int port, string jsonFolder)
        {
            _listener = listener;
            Port = port;
            _jsonFolder = jsonFolder;
            _thread = new Thread(Serve) { IsBackground = true, Name = "MasterDataServer" };
        }

        /// <summary>
        /// Starts listening on http://127.0.0.1:port/ and serving dataFolder/json/. A port of 0
        /// picks a free one (see <see cref="Port"/>).
        /// </summary>
        public static MasterDataServer Start(string dataFolder, int port)
        {
            if (dataFolder == null) throw new ArgumentNullException(nameof(dataFolder));
            if (port < 0 || port > 65535) throw new ArgumentOutOfRangeException(nameof(port));

            string jsonFolder = Path.GetFullPath(Path.Combine(dataFolder, "json"));

            // A free port found with a TcpListener can be taken by someone else before the
            // HttpListener binds it, so a few fresh picks are tried in that case.
            int attempts = port == 0 ? 5 : 1;
            for (int attempt = 1; ; attempt++)
            {
                int chosen = port == 0 ? FindFreePort() : port;
                var listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + chosen + "/");
                try
                {
                    listener.Start();
                }
                catch (HttpListenerException) when (attempt < attempts)
                {
                    listener.Close();
                    continue;
                }

                var server = new MasterDataServer(listener, chosen, jsonFolder);
                server._thread.Start();
                return server;
            }
        }

        /// <summary>Stops listening and ends the background thread.</summary>
        public void Stop()
        {
            if (_stopping) return;
            _stopping = true;
            try
            {
                _listener.Stop();
                _listener.Close();
            }
            catch (ObjectDisposedException)
            {
            }
            if (Thread.CurrentThread != _thread)
            {
                _thread.Join(TimeSpan.FromSeconds(5));
            }
        }

        static int FindFreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            try
            {
                return ((IPEndPoint)probe.LocalEndpoint).Port;
            }
            finally
            {
                probe.Stop();
            }
        }

        void Serve()
        {
            while (!_stopping)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    if (_stopping || !_listener.IsListening) return;
                    continue;
                }

                try
                {
                    Answer(context);
                }
                catch (Exception)
                {
                    // The client went away mid-answer; nothing to do but drop the connection.
                    try { context.Response.Abort(); } catch (Exception) { }
                }
            }
        }

        void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            HttpListenerResponse response = context.Response;

            if (request.HttpMethod != "GET")
            {
                response.AddHeader("Allow", "GET");
                Finish(response, 405, null);
                return;
            }

            string filePath = ResolveFile(request.Url);
            if (filePath == null || !File.Exists(filePath))
            {
                Finish(response, 404, null);
                return;
            }

            byte[] body;
            try
            {
                body = File.ReadAllBytes(filePath);
            }
            catch (IOException)
            {
                Finish(response, 404, null);
                return;
            }
            catch (UnauthorizedAccessException)
            {
                Finish(response, 404, null);
                return;
            }

            response.ContentType = JsonContentType;
            Finish(response, 200, body);
        }

        /// <summary>
        /// Maps /json/&lt;file&gt; to a file directly inside the json folder; anything else (other
        /// folders, sub-paths, "..") gives null.
        /// </summary>
        string ResolveFile(Uri url)
        {
            if (url == null) return null;
            string path = url.AbsolutePath;
            if (!path.StartsWith(JsonPathPrefix, StringComparison.Ordinal)) return null;

            string name = Uri.UnescapeDataString(path.Substring(JsonPathPrefix.Length));
            if (name.Length == 0 || name == "." || name == ".." ||
                name.IndexOf('/') >= 0 || name.IndexOf('\\') >= 0 ||
                name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                return null;
            }
            return Path.Combine(_jsonFolder, name);
        }

        static void Finish(HttpListenerResponse response, int status, byte[] body)
        {
            response.StatusCode = status;
            if (body == null)
            {
                response.ContentLength64 = 0;
            }
            else
            {
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            response.Close();
        }
    }
}
