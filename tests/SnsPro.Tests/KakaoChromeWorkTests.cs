/*
 * Tests the KakaoChromeWork reads that run over plain HTTP against a TestServer, and the cloning
 * of an account list. ReadAllPosts is driven through pages: the first request goes to the given
 * address, and each later one adds since with the last post id of the previous page. Every page is
 * handed to the callback, including the final empty one. An answer that is not a JSON array makes
 * ReadAllPosts return false. ReadChannels is pointed at the server by swapping the static
 * storyUrl.
 */
using System.Collections.Generic;
using System.Net;
using SnsPro.KakaoWorkers;
using SnsPro.Models;
using Xunit;

namespace SnsPro.Tests
{
    /// <summary>
    /// The KakaoStory reads that need no browser: JSON answers through WebController with the
    /// account's cookies, from a local listener.
    /// </summary>
    public class KakaoChromeWorkTests
    {
        [Fact]
        public void ReadAllPosts_reads_every_page_until_an_empty_answer_and_fails_on_a_malformed_one()
        {
            using (var server = new TestServer())
            {
                // The base path answers with two posts, and since=abc.2 answers with one post
                // whose only media entry has no origin_url. Every other path, here since=abc.3,
                // answers with an empty array, which ends the paging.
                server.Answer = path =>
                    path.EndsWith("/activities") ? "[{\"id\":\"abc.1\",\"content\":\"첫 줄\\n둘째 줄\",\"permalink\":\"https://story.kakao.com/abc/1\",\"media\":[{\"origin_url\":\"http://img/1.jpg\"},{\"origin_url\":\"http://img/2.jpg\"}]},"
                                                 + "{\"id\":\"abc.2\",\"content\":\"글\",\"permalink\":\"https://story.kakao.com/abc/2\"}]"
                    : path.EndsWith("?since=abc.2") ? "[{\"id\":\"abc.3\",\"media\":[{}]}]"
                    : "[]";
                var cookies = new CookieContainer();
                cookies.Add(new System.Uri(server.Url), new Cookie("_kawlt", "token"));
                var pages = new List<List<Post>>();

                Assert.True(KakaoChromeWork.ReadAllPosts(server.Url + "a/profiles/abc/activities", cookies, pages.Add));

                // The callback runs three times: 2 posts, then 1, then the empty page that stopped
                // the loop.
                Assert.Equal(new[] { 2, 1, 0 }, pages.ConvertAll(page => page.Count));
                Assert.Equal("/a/profiles/abc/activities?since=abc.3", server.Path);
                var posts = pages[0];
                Assert.Equal("첫 줄\n둘째 줄", posts[0].postContent);
                // The display text is expected to have the line break turned into a space.
                Assert.Equal("첫 줄 둘째 줄", posts[0].postDisplayContent);
                Assert.Equal("https://story.kakao.com/abc/1", posts[0].postLinkPath);
                Assert.Equal(new[] { "http://img/1.jpg", "http://img/2.jpg" }, posts[0].postImageList.ConvertAll(image => image.webUrl));
                Assert.Equal("2", posts[0].postImageCnt);
                Assert.Equal("0", posts[1].postImageCnt);
                // Missing content and permalink are expected to come back as empty strings, and a
                // media entry without origin_url adds no image.
                Assert.Equal("", pages[1][0].postContent);
                Assert.Equal("", pages[1][0].postLinkPath);
                Assert.Empty(pages[1][0].postImageList);
                Assert.Contains("_kawlt=token", server.Headers["Cookie"]);
                Assert.Equal("XMLHttpRequest", server.Headers["X-Requested-With"]);

                // The first page succeeds, but the since request gets an object instead of an
                // array, so the whole read is expected to fail.
                server.Answer = path => path.Contains("since") ? "{\"error\":\"login\"}" : "[{\"id\":\"abc.1\"}]";
                Assert.False(KakaoChromeWork.ReadAllPosts(server.Url + "a/profiles/abc/activities", cookies, pages.Add));
            }
        }

        [Fact]
        public void A_verified_account_holding_browser_cookies_can_be_cloned()
        {
            var account = new KakaoWorkAccount { workAccountId = "a@b.c", isCert = true };
            account.workCookies.Add(new OpenQA.Selenium.Cookie("_kawlt", "token", ".kakao.com", "/", null));

            var copy = Assert.Single(new List<KakaoWorkAccount> { account }.Clone());

            Assert.Equal("a@b.c", copy.workAccountId);
            Assert.True(copy.isCert);
        }

        [Fact]
        public void ReadChannels_reads_the_channels_and_gives_null_for_a_malformed_answer()
        {
            using (var server = new TestServer())
            {
                string previous = KakaoChromeWork.storyUrl;
                KakaoChromeWork.storyUrl = server.Url.TrimEnd('/');
                try
                {
                    server.Body = "{\"channels\":[{\"id\":\"ch1\",\"name\":\"채널\",\"member_count\":31}]}";

                    var channel = Assert.Single(KakaoChromeWork.ReadChannels(new CookieContainer()));
                    Assert.Equal("ch1", channel.url);
                    Assert.Equal("채널", channel.name);
                    Assert.Equal("31", channel.memberCnt);
                    Assert.Equal("/a/ch/my", server.Path);

                    server.Body = "<html></html>";
                    Assert.Null(KakaoChromeWork.ReadChannels(new CookieContainer()));
                }
                finally
                {
                    // Restored in finally so that a failed assert does not leave the static
                    // address pointing at a closed server.
                    KakaoChromeWork.storyUrl = previous;
                }
            }
        }
    }
}
