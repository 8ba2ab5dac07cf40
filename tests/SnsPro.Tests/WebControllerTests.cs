/*
 * Checks WebController's GET, POST, Post, DownImage and DownloadRemoteImageFile, either against a
 * TestServer or against a port nobody listens on. The assembly attribute turns off parallel test
 * runs for the whole test project. The shared current directory and the static state used in the
 * other test classes depend on that.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using SnsPro.Helper;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SnsPro.Tests
{
    public class WebControllerTests
    {
        [Fact]
        public void GET_sends_the_headers_and_the_cookies()
        {
            using (var server = new TestServer { Body = "ok" })
            {
                var cookies = new CookieContainer();
                cookies.Add(new System.Uri(server.Url), new Cookie("session", "abc"));
                // The header named md has a null value and is expected not to be sent at all.
                var headers = new Dictionary<string, string>
                {
                    { "User-Agent", "UA/1" }, { "Accept", "application/json" }, { "Referer", "http://ref/" }, { "akey", "K" }, { "md", null }
                };

                Assert.Equal("ok", WebController.GET(server.Url + "get_profile?ts=1", cookies, Encoding.UTF8, null, headers, true));
                Assert.Equal("GET", server.Method);
                Assert.Equal("/get_profile?ts=1", server.Path);
                Assert.Equal("UA/1", server.Headers["User-Agent"]);
                Assert.Equal("application/json", server.Headers["Accept"]);
                Assert.Equal("http://ref/", server.Headers["Referer"]);
                Assert.Equal("K", server.Headers["akey"]);
                Assert.Null(server.Headers["md"]);
                Assert.Contains("session=abc", server.Headers["Cookie"]);
            }
        }

        [Fact]
        public void DownImage_saves_the_answer_to_the_file()
        {
            using (var server = new TestServer { Body = "image-bytes" })
            {
                string file = Path.GetTempFileName();

                // DownImage takes its address and its target path from the Url and File keys.
                Assert.True(WebController.DownImage(new Dictionary<string, string> { { "Url", server.Url + "a.jpg" }, { "File", file } }, null));
                Assert.Equal("image-bytes", File.ReadAllText(file));
                File.Delete(file);
            }
        }

        [Fact]
        public void A_refused_address_gives_empty_text_or_false()
        {
            // The probe reserves a free port and then releases it, so a request there should be
            // refused, with no server behind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            var headers = new Dictionary<string, string> { { "Url", url } };

            // Each call is expected to report the connection failure as an empty string or false
            // instead of throwing.
            Assert.Equal("", WebController.POST(new Dictionary<string, string> { { "a", "1" } }, url));
            Assert.Equal("", WebController.GET(url, null, Encoding.UTF8, null, null));
            Assert.Equal("", WebController.Post(ref headers, "", null));
            Assert.False(WebController.DownloadRemoteImageFile(url, Path.Combine(Path.GetTempPath(), "never.jpg")));
        }
    }
}
