// Stand-in for the game server: the HTTP side. A call is POST <base>rpc/<service>/<method> with
// the protobuf request as body (an empty request comes as a GET without body); the reply is 200
// with the protobuf reply as body, or an error status with a text body (404 unknown method, 4xx
// refused, 500 server fault) that starts with its code in the game's form, "INVALIDDATA - ...". <base>version answers the reachability check, <base>debug takes
// the game's debug log, <base>telemetry/... is the telemetry collector.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace GameServer
{
    public sealed class Server : IDisposable
    {
        public const int DEFAULT_PORT = 8090;

        private readonly HttpListener _listener = new HttpListener();
        private readonly Rpcs _rpcs;
        private Thread _thread;

        public string BaseUrl { get; private set; }
        public State State { get { return _rpcs.State; } }

        public Server(int port, string seedPath)
        {
            BaseUrl = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(BaseUrl);
            _rpcs = new Rpcs(State.Load(seedPath));
        }

        public static int PortFromEnvironment()
        {
            string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            Uri uri;
            if (!string.IsNullOrEmpty(url) && Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return uri.Port;
            }
            return DEFAULT_PORT;
        }

        public void Start()
        {
            _listener.Start();
            _thread = new Thread(Loop) { IsBackground = true, Name = "game server" };
            _thread.Start();
        }

        public void Dispose()
        {
            try { _listener.Stop(); _listener.Close(); } catch (ObjectDisposedException) { }
        }

        private void Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                catch (InvalidOperationException) { return; }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine("game server: " + e.Message);
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            if (TelemetryCollector.TryHandle(context))
            {
                return;
            }
            byte[] body;
            using (var buffer = new MemoryStream())
            {
                context.Request.InputStream.CopyTo(buffer);
                body = buffer.ToArray();
            }
            string[] parts = context.Request.Url.AbsolutePath.Trim('/').Split('/');
            int status = 200;
            byte[] reply;
            string what = context.Request.Url.AbsolutePath;

            if (parts.Length == 3 && parts[0] == "rpc")
            {
                what = parts[1] + "." + parts[2];
                try
                {
                    lock (_rpcs)
                    {
                        reply = _rpcs.Call(parts[1], parts[2], body);
                    }
                }
                catch (RpcException e)
                {
                    status = e.Status;
                    reply = ErrorText(e.Message);
                }
                catch (Exception e)
                {
                    status = 500;
                    reply = ErrorText("SERVER_ERROR " + e.GetType().Name + ": " + e.Message);
                }
            }
            else if (parts.Length == 1 && parts[0] == "version")
            {
                // The game's reachability check (NetworkUtil): any reply will do.
                reply = Encoding.UTF8.GetBytes("1");
            }
            else if (parts.Length == 1 && parts[0] == "debug")
            {
                // The game's debug log upload (UnityExtensions): printed, not kept.
                Console.WriteLine("game server: debug log: " + Encoding.UTF8.GetString(body));
                reply = new byte[0];
            }
            else
            {
                status = 404;
                reply = Encoding.UTF8.GetBytes("no such path");
            }

            Console.WriteLine("game server: " + what + " " + body.Length + "B -> " + status + " " + reply.Length + "B" + (status == 200 ? "" : " " + Encoding.UTF8.GetString(reply)));
            context.Response.StatusCode = status;
            context.Response.ContentType = status == 200 ? "application/octet-stream" : "text/plain";
            context.Response.ContentLength64 = reply.Length;
            context.Response.OutputStream.Write(reply, 0, reply.Length);
            context.Response.Close();
        }

        /// <summary>
        /// The text of a refusal ("INVALID_DATA no gear 3") as the game reads it: its code's enum name
        /// (no underscores), " - ", then the text ("INVALIDDATA - INVALID_DATA no gear 3"; some
        /// callers look for the code as written).
        /// </summary>
        private static byte[] ErrorText(string message)
        {
            return Encoding.UTF8.GetBytes(message.Split(' ')[0].Replace("_", string.Empty) + " - " + message);
        }
    }

    /// <summary>A call the server refuses, answered with an HTTP error status and a text.</summary>
    public sealed class RpcException : Exception
    {
        public readonly int Status;

        public RpcException(int status, string message) : base(message)
        {
            Status = status;
        }
    }
}
