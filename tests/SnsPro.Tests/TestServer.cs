/*
 * Gives tests a real HTTP endpoint on a free loopback port. The constructor picks the port and
 * starts the listener, plus a background thread that serves requests one at a time. Each request
 * overwrites the public Method, Path, Headers and RequestBody fields, which tests read after their
 * call returns. Dispose closes the listener, which ends the thread.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SnsPro.Tests
{
    /// <summary>
    /// An HttpListener on 127.0.0.1 that answers every request with Body (or what Answer gives for
    /// its path) and keeps what the last request sent.
    /// </summary>
    public sealed class TestServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly Thread thread;

        public string Body = "";
        public Func<string, string> Answer;

        public string Method;
        public string Path;
        public NameValueCollection Headers;
        public string RequestBody;

        public TestServer()
        {
            // Port 0 lets the system pick a free port, and the probe is stopped so HttpListener
            // can bind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            // HttpListener prefixes must end with a slash, which is why Url keeps one.
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        public string Url { get; }

        /// <summary>The address as ApiHelper.Host wants it: no scheme, no trailing slash.</summary>
        public string Host { get { return Url.Substring("http://".Length).TrimEnd('/'); } }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose closes the listener, and the catch ends the loop.
                try { context = listener.GetContext(); }
                catch (Exception) { return; }

                Method = context.Request.HttpMethod;
                Path = context.Request.RawUrl;
                Headers = context.Request.Headers;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    RequestBody = reader.ReadToEnd();

                // The raw path passed to Answer still carries its query string, which lets Answer
                // route on since values.
                byte[] data = Encoding.UTF8.GetBytes(Answer != null ? Answer(Path) : Body);
                context.Response.ContentLength64 = data.Length;
                context.Response.OutputStream.Write(data, 0, data.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
