// Stand-in for the app's licence server: it always refuses. Every ".../check" answers {"result":15} (IsNotActivated),
// every ".../register" {"result":17} (IncorrectLicenceCode). No key passes. Not the licence server; see README.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace LicenseServer
{
    /// <summary>An HttpListener on 127.0.0.1 and a free port, in the host's process.</summary>
    public sealed class LicenseServerStandIn : IDisposable
    {
        readonly HttpListener listener = new HttpListener();

        /// <summary>The base the app's LicenseSystem.ServerURL points at; requests go to Url + "check" and Url + "register".</summary>
        public string Url { get; }

        LicenseServerStandIn()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = $"http://127.0.0.1:{port}/api/api.php/";
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Task.Run(Serve);
        }

        public static LicenseServerStandIn Start() => new LicenseServerStandIn();

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                using (var reader = new StreamReader(context.Request.InputStream)) await reader.ReadToEndAsync();
                var path = context.Request.Url.AbsolutePath.TrimEnd('/');
                var result = path.EndsWith("/check") ? 15 : path.EndsWith("/register") ? 17 : 0;
                context.Response.StatusCode = result == 0 ? 404 : 200;
                context.Response.ContentType = "application/json";
                var body = Encoding.UTF8.GetBytes(result == 0 ? "{}" : $"{{\"result\":{result}}}");
                await context.Response.OutputStream.WriteAsync(body);
                context.Response.Close();
            }
        }

        public void Dispose() => listener.Close();
    }
}
