using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;
using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;
using SnsPro.Helper;
using SnsPro.Models;
using SnsPro.ViewModels;

namespace SnsPro.KakaoWorkers
{
    /// <summary>
    /// Drives Chrome through Selenium for the KakaoStory tab: the login check and writing run in
    /// the browser, while channels and posts are read as JSON with the account's cookies
    /// (packetCookie). Every method returns false on failure with errorMsg saying why.
    /// </summary>
    public class KakaoChromeWork
    {
        /// <summary>
        /// 카카오스토리 주소 (JSON 조회도 같은 주소)
        /// </summary>
        public static string storyUrl = "https://story.kakao.com";

        public static string loginUrl = "https://accounts.kakao.com/login/?continue=https%3A%2F%2Fstory.kakao.com%2F";

        //UI에 출력할 카카오 탭
        public KakaoBackPostWorkViewModel kakaoBackPostWorkViewModel;

        //크롬 드라이버
        public IWebDriver driver = null;

        //작업 계정
        public KakaoWorkAccount mainKakaoWorkAccount { get; set; } = null;

        //이미지 첨부 유무
        public bool isUsingImg = false;

        //크롬 창 보이기 유무 (false 면 headless)
        public bool isUsingMonitor = false;

        //작업실패시 해당 에러메시지
        public string errorMsg = string.Empty;

        public KakaoChromeWork(KakaoBackPostWorkViewModel kakaoView)
        {
            kakaoBackPostWorkViewModel = kakaoView;
        }

        /// <summary>
        /// 크롬 실행 (이미 실행 중이면 그대로 사용)
        /// </summary>
        private void StartDriver()
        {
            if (driver != null)
                return;

            ChromeDriverService service = ChromeDriverService.CreateDefaultService();
            service.HideCommandPromptWindow = true;

            ChromeOptions options = new ChromeOptions();
            if (!isUsingMonitor)
                options.AddArgument("--headless=new");
            options.AddArgument("--window-size=1280,900");

            driver = new ChromeDriver(service, options);
            driver.Manage().Timeouts().ImplicitWait = TimeSpan.FromSeconds(10);
        }

        /// <summary>
        /// 계정 로그인 검증: 로그인 후 쿠키를 workCookies 와 packetCookie 에 보관한다.
        /// </summary>
        public bool KakaoWorkAccountCert(KakaoWorkAccount workAccount)
        {
            errorMsg = string.Empty;
            mainKakaoWorkAccount = workAccount;

            try
            {
                // 계정마다 새 세션으로 로그인
                if (driver != null)
                {
                    driver.Quit();
                    driver = null;
                }
                StartDriver();

                driver.Navigate().GoToUrl(loginUrl);
                driver.FindElement(By.Name("loginId")).SendKeys(workAccount.workAccountId);
                driver.FindElement(By.Name("password")).SendKeys(workAccount.workAccountPwd);
                driver.FindElement(By.CssSelector("button[type='submit']")).Click();

                // 로그인이 끝나면 카카오스토리로 이동한다. (추가 인증은 창에서 직접 진행)
                DateTime limit = DateTime.Now.AddSeconds(isUsingMonitor ? 120 : 30);
                while (!driver.Url.StartsWith(storyUrl) && DateTime.Now < limit)
                {
                    Thread.Sleep(500);
                }

                if (!driver.Url.StartsWith(storyUrl))
                {
                    errorMsg = "[ " + workAccount.workAccountId + " ]계정 로그인 실패 : 아이디, 비밀번호 또는 추가 인증을 확인해주세요.";
                    return false;
                }

                workAccount.workCookies = driver.Manage().Cookies.AllCookies.ToList();
                workAccount.packetCookie = new CookieContainer();
                foreach (OpenQA.Selenium.Cookie cookie in workAccount.workCookies)
                {
                    try
                    {
                        workAccount.packetCookie.Add(new System.Net.Cookie(cookie.Name, cookie.Value, cookie.Path ?? "/", cookie.Domain));
                    }
                    catch (CookieException)
                    {
                        // A value that CookieContainer cannot hold (a comma, say) stays in the browser only.
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                errorMsg = "[ " + workAccount.workAccountId + " ]계정 검증 중 오류 : " + ex.Message;
                return false;
            }
            finally
            {
                // 검증이 끝나면 크롬을 닫는다. (글쓰기는 자기 크롬을 띄운다)
                driver?.Quit();
                driver = null;
            }
        }

        /// <summary>
        /// 검증된 계정의 채널 목록: 첫 줄은 "내 피드"(url 없음), 그 뒤로 운영 중인 채널.
        /// "내 피드" is listed even when the channels cannot be read.
        /// </summary>
        public bool SetChannels()
        {
            errorMsg = string.Empty;
            KakaoWorkAccount workAccount = mainKakaoWorkAccount;

            List<Chanel> chanelList = ReadChannels(workAccount.packetCookie);

            DispatcherService.Invoke(() =>
            {
                workAccount.workAccountChanelList.Clear();
                workAccount.workAccountChanelList.Add(new Chanel { name = "내 피드" });
                foreach (Chanel chanel in chanelList ?? new List<Chanel>())
                {
                    workAccount.workAccountChanelList.Add(chanel);
                }
            });

            if (chanelList == null)
            {
                errorMsg = "[ " + workAccount.workAccountId + " ]계정의 채널 목록을 읽을 수 없습니다.";
                return false;
            }
            return true;
        }

        /// <summary>
        /// 운영 중인 채널 (url 은 채널 아이디). Null when the answer is not the expected JSON.
        /// </summary>
        public static List<Chanel> ReadChannels(CookieContainer cookies)
        {
            try
            {
                JObject answer = JObject.Parse(GetJson(storyUrl + "/a/ch/my", cookies));

                return answer["channels"].Select(channel => new Chanel
                {
                    url = channel["id"].ToString(),
                    name = channel["name"].ToString(),
                    memberCnt = channel["member_count"].ToString()
                }).ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 피드 게시글 가져오기 (workId: 피드 주인 아이디)
        /// </summary>
        public bool GetMyFeedPost(KakaoWorkAccount workAccount, string workId)
        {
            return GetPost(workAccount, storyUrl + "/a/profiles/" + workId + "/activities");
        }

        /// <summary>
        /// 채널 게시글 가져오기 (workId: 채널 아이디)
        /// </summary>
        public bool GetChannelPost(KakaoWorkAccount workAccount, string workId)
        {
            return GetPost(workAccount, storyUrl + "/a/ch/" + workId + "/activities");
        }

        private bool GetPost(KakaoWorkAccount workAccount, string url)
        {
            errorMsg = string.Empty;

            if (workAccount == null || !workAccount.isCert)
            {
                errorMsg = "게시글을 조회할 검증된 계정을 선택해주세요.";
                return false;
            }

            bool isRead = ReadAllPosts(url, workAccount.packetCookie, postList => DispatcherService.Invoke(() =>
            {
                foreach (Post post in postList)
                {
                    post.idx = (kakaoBackPostWorkViewModel.postList.Count + 1).ToString();
                    kakaoBackPostWorkViewModel.postList.Add(post);
                }
            }));

            if (!isRead)
                errorMsg = "게시글을 읽을 수 없습니다. 주소와 계정을 확인해주세요.";
            return isRead;
        }

        /// <summary>
        /// Reads every page of an activities answer, handing each page's posts to addPage as it
        /// comes: the next page is asked with since=(the last activity's id) until an empty
        /// answer. False when an answer is not the expected array.
        /// </summary>
        public static bool ReadAllPosts(string url, CookieContainer cookies, Action<List<Post>> addPage)
        {
            string since = null;
            do
            {
                List<Post> postList = ReadPosts(since == null ? url : url + "?since=" + Uri.EscapeDataString(since), cookies, out since);
                if (postList == null)
                    return false;
                addPage(postList);
            } while (since != null);

            return true;
        }

        /// <summary>
        /// Reads one activities answer, a JSON array whose items carry id, content, permalink and
        /// media[].origin_url; a missing one is left empty. lastId is the last item's id, null for
        /// an empty answer. Null when the answer is not that array.
        /// </summary>
        private static List<Post> ReadPosts(string url, CookieContainer cookies, out string lastId)
        {
            lastId = null;
            try
            {
                JArray activities = JArray.Parse(GetJson(url, cookies));
                var postList = new List<Post>();

                foreach (JToken activity in activities)
                {
                    Post post = new Post();
                    post.tick = DateTime.Now.Ticks.ToString();
                    post.postContent = (string)activity["content"] ?? string.Empty;
                    post.postDisplayContent = post.postContent.Replace("\r", string.Empty).Replace("\n", " ");
                    post.postLinkPath = (string)activity["permalink"] ?? string.Empty;

                    foreach (JToken media in activity["media"] ?? new JArray())
                    {
                        if (media["origin_url"] != null)
                            post.postImageList.Add(new PostImage { webUrl = media["origin_url"].ToString() });
                    }
                    post.postImageCnt = post.postImageList.Count.ToString();

                    postList.Add(post);
                    lastId = (string)activity["id"];
                }

                return postList;
            }
            catch (Exception)
            {
                lastId = null;
                return null;
            }
        }

        private static string GetJson(string url, CookieContainer cookies)
        {
            var headers = new Dictionary<string, string>
            {
                { "Accept", "application/json" },
                { "X-Requested-With", "XMLHttpRequest" },
                { "Referer", storyUrl + "/" }
            };

            return WebController.GET(url, cookies, Encoding.UTF8, null, headers);
        }

        /// <summary>
        /// 내 피드에 글쓰기 (공개범위는 계정의 workPublic)
        /// </summary>
        public bool KakaoWriteInMyFeed(KakaoWorkAccount workAccount, Post post)
        {
            return Write(workAccount, post, storyUrl + "/", workAccount.workPublic);
        }

        /// <summary>
        /// 계정의 작업 채널(workAccountChanel)에 글쓰기
        /// </summary>
        public bool KakaoWriteInChannel(KakaoWorkAccount workAccount, Post post)
        {
            return Write(workAccount, post, storyUrl + "/ch/" + workAccount.workAccountChanel.url, string.Empty);
        }

        private bool Write(KakaoWorkAccount workAccount, Post post, string pageUrl, string workPublic)
        {
            errorMsg = string.Empty;
            mainKakaoWorkAccount = workAccount;

            try
            {
                StartDriver();

                // 계정의 쿠키로 로그인 상태를 만든다. (지금 주소의 도메인 쿠키만 넣을 수 있다)
                driver.Navigate().GoToUrl(storyUrl + "/");
                driver.Manage().Cookies.DeleteAllCookies();
                string storyHost = new Uri(storyUrl).Host;
                foreach (OpenQA.Selenium.Cookie cookie in workAccount.workCookies)
                {
                    if (storyHost.EndsWith(cookie.Domain.TrimStart('.')))
                        driver.Manage().Cookies.AddCookie(cookie);
                }
                driver.Navigate().GoToUrl(pageUrl);

                driver.FindElement(By.CssSelector("[data-part='write'] [contenteditable='true']")).Click();
                // The {…} marker lines (title, link, images) are not typed, as BackChromeWork leaves them out.
                string content = string.Join("\n", Regex.Split(post.postContent, @"(?isx){[^}]*?}").Select(piece => piece.Trim()).Where(piece => piece.Length > 0));
                driver.FindElement(By.CssSelector("[data-part='write'] [contenteditable='true']")).SendKeys(content);

                if (isUsingImg)
                {
                    var imagePaths = post.postImageList.Where(image => !image.fileFullPath.Equals(string.Empty)).Select(image => image.fileFullPath).ToList();
                    if (imagePaths.Count > 0)
                    {
                        driver.FindElement(By.CssSelector("[data-part='write'] input[type='file']")).SendKeys(string.Join("\n", imagePaths));
                        Thread.Sleep(2000 * imagePaths.Count);
                    }
                }

                if (!workPublic.Equals(string.Empty))
                {
                    driver.FindElement(By.CssSelector("[data-part='write'] [data-kant-group='permission']")).Click();
                    driver.FindElement(By.XPath("//*[@data-part='write']//li[normalize-space()='" + workPublic + "']")).Click();
                }

                driver.FindElement(By.CssSelector("[data-part='write'] button[data-kant-id='post']")).Click();
                Thread.Sleep(3000);

                return true;
            }
            catch (Exception ex)
            {
                errorMsg = "[ " + workAccount.workAccountId + " ]계정 글쓰기 실패 : " + ex.Message;
                return false;
            }
        }
    }
}
