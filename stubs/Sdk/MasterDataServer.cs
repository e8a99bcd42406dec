// Stand-in for the game's master-data web server: serves GET /json/<file> from the data folder's
// json/ on 127.0.0.1 (port 0 picks a free one), 404 for anything else. The engine's WWW maps the host
// data.example that the game asks for to this server.
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace StandIns
{
    public sealed class MasterDataServer
    {
        readonly HttpListener _listener = new HttpListener();
        readonly string _jsonFolder;

        public int Port { get; }

        MasterDataServer(string dataFolder, int port)
        {
            _jsonFolder = Path.Combine(dataFolder, "json");
            Port = port;
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public static MasterDataServer Start(string dataFolder, int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            return new MasterDataServer(dataFolder, port);
        }

        public void Stop() => _listener.Close();

        void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (System.ObjectDisposedException) { return; }
                string path = context.Request.Url.AbsolutePath, name = Path.GetFileName(path);
                string file = Path.Combine(_jsonFolder, name);
                using (HttpListenerResponse response = context.Response)
                {
                    if (context.Request.HttpMethod != "GET" || path != "/json/" + name || !File.Exists(file))
                    {
                        response.StatusCode = 404;
                        continue;
                    }
                    byte[] body = File.ReadAllBytes(file);
                    response.ContentType = "application/json; charset=utf-8";
                    response.ContentLength64 = body.Length;
                    response.OutputStream.Write(body, 0, body.Length);
                }
            }
        }
    }
}
