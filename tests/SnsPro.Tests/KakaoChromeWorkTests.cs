using System.Net;
using SnsPro.KakaoWorkers;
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
        public void ReadPosts_reads_content_link_and_images_and_gives_null_for_a_malformed_answer()
        {
            using (var server = new TestServer())
            {
                server.Body = "[{\"content\":\"첫 줄\\n둘째 줄\",\"permalink\":\"https://story.kakao.com/abc/1\",\"media\":[{\"origin_url\":\"http://img/1.jpg\"},{\"origin_url\":\"http://img/2.jpg\"}]},"
                            + "{\"content\":\"글\",\"permalink\":\"https://story.kakao.com/abc/2\"}]";
                var cookies = new CookieContainer();
                cookies.Add(new System.Uri(server.Url), new Cookie("_kawlt", "token"));

                var posts = KakaoChromeWork.ReadPosts(server.Url + "a/profiles/abc/activities", cookies);

                Assert.Equal(2, posts.Count);
                Assert.Equal("첫 줄\n둘째 줄", posts[0].postContent);
                Assert.Equal("첫 줄 둘째 줄", posts[0].postDisplayContent);
                Assert.Equal("https://story.kakao.com/abc/1", posts[0].postLinkPath);
                Assert.Equal(new[] { "http://img/1.jpg", "http://img/2.jpg" }, posts[0].postImageList.ConvertAll(image => image.webUrl));
                Assert.Equal("2", posts[0].postImageCnt);
                Assert.Equal("0", posts[1].postImageCnt);
                Assert.Contains("_kawlt=token", server.Headers["Cookie"]);
                Assert.Equal("XMLHttpRequest", server.Headers["X-Requested-With"]);

                server.Body = "{\"error\":\"login\"}";
                Assert.Null(KakaoChromeWork.ReadPosts(server.Url + "a/profiles/abc/activities", cookies));
            }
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
                    KakaoChromeWork.storyUrl = previous;
                }
            }
        }
    }
}
