// Stand-in for the app's API server, listening on 127.0.0.1 only: starts and stops the HTTP
// listener in-process (for the command line and for tests) and serves both / and /secure/.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace ClickSnap.Stubs.Api
{
    public sealed class ApiServerOptions
    {
        /// <summary>Requests whose X-App-Version is older than this get error 50; null for none.</summary>
        public Version MinAppVersion { get; set; }

        /// <summary>Users who register must give the consents (overrides users.json "new_user").</summary>
        public bool NewUsersNeedConsent { get; set; }

        /// <summary>Where one line per request and notices (password resets, receipts) go; null for silence.</summary>
        public TextWriter Log { get; set; }
    }

    public static class ApiServer
    {
        /// <summary>The Data folder copied next to this assembly.</summary>
        public static string DefaultDataDir
        {
            get
            {
                var location = typeof(ApiServer).Assembly.Location;
                var dir = string.IsNullOrEmpty(location) ? AppContext.BaseDirectory : Path.GetDirectoryName(location);
                return Path.Combine(dir, "Data");
            }
        }

        /// <summary>
        /// Starts a server on http://127.0.0.1:port/; port 0 picks a free one (see Port). dataDir
        /// null means DefaultDataDir. Dispose or Stop the result to stop it.
        /// </summary>
        public static ApiServerHost Start(int port, string dataDir = null, ApiServerOptions options = null)
        {
            dataDir = Path.GetFullPath(dataDir ?? DefaultDataDir);
            options = options ?? new ApiServerOptions();
            var seed = Seed.Load(dataDir);
            var state = new State(seed, options.NewUsersNeedConsent);
            var handler = new ApiHandler(seed, state, options);

            for (var attempt = 0; ; attempt++)
            {
                var p = port != 0 ? port : FreeLoopbackPort();
                var listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try
                {
                    listener.Start();
                }
                catch (HttpListenerException) when (port == 0 && attempt < 10)
                {
                    listener.Close();
                    continue;
                }
                return new ApiServerHost(listener, p, dataDir, handler, state, options);
            }
        }

        private static int FreeLoopbackPort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }

    public sealed class ApiServerHost : IDisposable
    {
        private const int MaxBodyBytes = 32 * 1024 * 1024;

        private readonly HttpListener listener;
        private readonly ApiHandler handler;
        private readonly State state;
        private readonly ApiServerOptions options;
        private readonly Task loop;
        private volatile bool stopped;

        internal ApiServerHost(HttpListener listener, int port, string dataDir, ApiHandler handler, State state, ApiServerOptions options)
        {
            this.listener = listener;
            this.handler = handler;
            this.state = state;
            this.options = options;
            Port = port;
            DataDir = dataDir;
            BaseAddress = new Uri("http://127.0.0.1:" + port + "/");
            SecureAddress = new Uri(BaseAddress, "secure/");
            loop = Task.Run(AcceptLoop);
        }

        public int Port { get; }
        public string DataDir { get; }
        public Uri BaseAddress { get; }
        public Uri SecureAddress { get; }

        /// <summary>Forgets every session, as a restart would; returns how many there were.</summary>
        public int DropAllSessions()
        {
            lock (state.Lock)
            {
                var n = state.Sessions.Count;
                state.Sessions.Clear();
                return n;
            }
        }

        public void Stop()
        {
            if (stopped)
            {
                return;
            }
            stopped = true;
            try
            {
                listener.Stop();
                listener.Close();
            }
            catch (ObjectDisposedException)
            {
            }
            loop.Wait(TimeSpan.FromSeconds(5));
        }

        public void Dispose() => Stop();

        private async Task AcceptLoop()
        {
            while (!stopped)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = await listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception) when (stopped)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                _ = Task.Run(() => Serve(ctx));
            }
        }

        private void Serve(HttpListenerContext ctx)
        {
            ApiResponse response;
            try
            {
                var body = ReadBody(ctx.Request.InputStream);
                response = body == null
                    ? new ApiResponse { Status = 413, Json = "{\"jsonrpc\":\"2.0\",\"id\":null,\"result\":{\"response_type\":\"error\",\"errors\":[{\"error_code\":999,\"error_message\":\"Request body too large\"}]}}", LogLine = ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath + " -> body too large" }
                    : handler.Handle(new ApiRequest
                    {
                        HttpMethod = ctx.Request.HttpMethod,
                        Path = ctx.Request.Url.AbsolutePath,
                        Query = ctx.Request.Url.Query,
                        Header = name => ctx.Request.Headers[name],
                        Body = body,
                    });
            }
            catch (Exception ex)
            {
                response = new ApiResponse
                {
                    Status = 500,
                    Json = "{\"jsonrpc\":\"2.0\",\"id\":null,\"result\":{\"response_type\":\"error\",\"errors\":[{\"error_code\":999,\"error_message\":\"Server error\"}]}}",
                    LogLine = ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath + " -> server error: " + ex,
                };
            }

            try
            {
                var bytes = Encoding.UTF8.GetBytes(response.Json);
                ctx.Response.StatusCode = response.Status;
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception) when (stopped)
            {
            }
            catch (HttpListenerException)
            {
            }
            options.Log?.WriteLine(response.LogLine);
        }

        // Null when the body is larger than MaxBodyBytes.
        private static byte[] ReadBody(Stream input)
        {
            using (var buffer = new MemoryStream())
            {
                var chunk = new byte[81920];
                int read;
                while ((read = input.Read(chunk, 0, chunk.Length)) > 0)
                {
                    if (buffer.Length + read > MaxBodyBytes)
                    {
                        return null;
                    }
                    buffer.Write(chunk, 0, read);
                }
                return buffer.ToArray();
            }
        }
    }
}
