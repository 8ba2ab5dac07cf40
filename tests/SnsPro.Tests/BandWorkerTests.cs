/*
 * Tests the Band requests of ChromeWork and BackChromeWork against a local TestServer. Account
 * builds a BandWorkAccount whose captured header collections carry the server's URLs along with
 * User-Agent, akey and md values. Each test then checks the parsed user number or band list, and
 * which headers and body reached the server. The last test gives both browser dialog handlers a
 * before-unload dialog with a callback that records the answer.
 */
using System.Collections.Specialized;
using SnsPro.BandWorkers;
using SnsPro.Models;
using Xunit;

namespace SnsPro.Tests
{
    /// <summary>
    /// The Band API calls of both workers, with the headers captured at sign-in pointed at a local
    /// listener.
    /// </summary>
    public class BandWorkerTests
    {
        /// <summary>
        /// A well-formed profile answer: user_no 4242 is expected back as the string "4242".
        /// </summary>
        const string UserNoAnswer = "{\"result_code\":1,\"result_data\":{\"user_no\":4242}}";
        /// <summary>
        /// Two bands. The first name is HTML-escaped so the tests can check it comes back decoded
        /// as "A &amp; B", and the numeric band_no and member_count come back as strings.
        /// </summary>
        const string BandListAnswer = "{\"result_data\":{\"items\":[{\"band\":{\"band_no\":11,\"name\":\"A &amp; B\",\"member_count\":7}},{\"band\":{\"band_no\":12,\"name\":\"C\",\"member_count\":2}}]}}";

        static BandWorkAccount Account(TestServer server, string adPayload = "TOKEN")
        {
            var account = new BandWorkAccount();
            // The Url entry supplies the request address, which the tests check through the path
            // the server saw. akey, md and User-Agent are checked as received headers.
            account.userNoHeader = new NameValueCollection
            {
                { "Url", server.Url + "v2.0.0/get_profile?ts=1" }, { "User-Agent", "UA/1" }, { "akey", "AK" }, { "md", "MD" }
            };
            account.bandListHeader = new NameValueCollection
            {
                { "Url", server.Url + "v2.2.0/get_band_list" }, { "User-Agent", "UA/1" },
                { "Content-Type", "application/x-www-form-urlencoded" }, { "akey", "AK" }, { "md", "MD" }
            };
            // ad_payload is either a bare token, which ChromeWork wraps into an encoded ad_token
            // field, or a whole captured form body, which BackChromeWork sends unchanged.
            account.bandListTokenHeader = new NameValueCollection { { "ad_payload", adPayload } };
            // A stale band: after a successful SetBandList the ChromeWork test expects
            // workAccountBandList to be empty, with the bands returned instead.
            account.workAccountBandList.Add(new Band { no = "old" });
            return account;
        }

        [Fact]
        public void ChromeWork_reads_the_user_number_and_refuses_a_malformed_answer()
        {
            using (var server = new TestServer { Body = UserNoAnswer })
            {
                var worker = new ChromeWork { mainWorkAccount = Account(server) };

                Assert.True(worker.GetBandUserNo());
                Assert.Equal("4242", worker.mainWorkAccount.userNo);
                Assert.Equal("/v2.0.0/get_profile?ts=1", server.Path);
                Assert.Equal("AK", server.Headers["akey"]);
                Assert.Equal("MD", server.Headers["md"]);
                Assert.Equal("UA/1", server.Headers["User-Agent"]);

                // A missing user_no or a non-JSON answer gives false and keeps the number read
                // earlier.
                server.Body = "{\"result_data\":{}}";
                Assert.False(worker.GetBandUserNo());
                server.Body = "<html></html>";
                Assert.False(worker.GetBandUserNo());
                Assert.Equal("4242", worker.mainWorkAccount.userNo);
            }
        }

        [Fact]
        public void ChromeWork_reads_the_band_list_and_gives_null_for_a_malformed_answer()
        {
            using (var server = new TestServer { Body = BandListAnswer })
            {
                var worker = new ChromeWork { mainWorkAccount = Account(server) };

                var bands = worker.SetBandList();

                Assert.Equal(2, bands.Count);
                Assert.Equal("11", bands[0].no);
                Assert.Equal("A & B", bands[0].name);
                Assert.Equal("7", bands[0].memberCnt);
                Assert.Empty(worker.mainWorkAccount.workAccountBandList);
                Assert.Equal("/v2.2.0/get_band_list", server.Path);
                Assert.Equal("UA/1", server.Headers["User-Agent"]);
                // The token arrives URL-encoded inside a JSON ad_token value, where %22 is a quote
                // and %3A a colon.
                Assert.Contains("ad_token%22%3A%22TOKEN%22", server.RequestBody);

                // A band lacking name and member_count makes the whole result null rather than a
                // partial list.
                server.Body = "{\"result_data\":{\"items\":[{\"band\":{\"band_no\":1}}]}}";
                Assert.Null(worker.SetBandList());
                server.Body = "not json";
                Assert.Null(worker.SetBandList());
            }
        }

        [Fact]
        public void BackChromeWork_reads_the_user_number_and_refuses_a_malformed_answer()
        {
            using (var server = new TestServer { Body = UserNoAnswer })
            {
                var worker = new BackChromeWork(null) { mainBackWorkAccount = Account(server) };

                Assert.True(worker.GetBandUserNo());
                Assert.Equal("4242", worker.mainBackWorkAccount.userNo);
                Assert.Equal("AK", server.Headers["akey"]);
                Assert.Equal("UA/1", server.Headers["User-Agent"]);

                // A null result_data, like an empty body, gives false.
                server.Body = "{\"result_data\":null}";
                Assert.False(worker.GetBandUserNo());
                server.Body = "";
                Assert.False(worker.GetBandUserNo());
            }
        }

        [Fact]
        public void BackChromeWork_sends_a_whole_captured_body_as_is_and_reads_the_band_list()
        {
            string captured = "additional_fields%5B%5D=band_creation_set_day&ad_payload=X";
            using (var server = new TestServer { Body = BandListAnswer })
            {
                var worker = new BackChromeWork(null) { mainBackWorkAccount = Account(server, captured) };

                var bands = worker.SetBandList();

                Assert.Equal(new[] { "A & B", "C" }, bands.ConvertAll(band => band.name));
                Assert.Equal(captured, server.RequestBody);
                Assert.Equal("UA/1", server.Headers["User-Agent"]);
                Assert.Equal("MD", server.Headers["md"]);

                server.Body = "{\"result_data\":{}}";
                Assert.Null(worker.SetBandList());
            }
        }

        /// <summary>
        /// Records what a handler passes to Continue; null means Continue was never called.
        /// </summary>
        class DialogAnswer : CefSharp.IJsDialogCallback
        {
            public bool? Success;
            public void Continue(bool success, string userInput = "") { Success = success; }
            public void Dispose() { }
        }

        [Fact]
        public void The_browser_dialog_handlers_answer_a_before_unload_dialog_they_take_over()
        {
            foreach (CefSharp.IJsDialogHandler handler in new CefSharp.IJsDialogHandler[] { new SnsPro.CefController.GJsDialogHandler(), new SnsPro.Helper.JsDialogHandler() })
            {
                var answer = new DialogAnswer();

                // Returning true means the handler takes over the dialog, so it must also call
                // Continue(true) for the page to unload.
                Assert.True(handler.OnBeforeUnloadDialog(null, null, "leave?", false, answer));
                Assert.True(answer.Success);
            }
        }
    }
}
