/*
 * Signs a stored account into the site inside an embedded Chromium browser, captures its cookies
 * and request headers, and posts content to one of the account's boards. WorkAccountCert and
 * PostWork each store the account in mainWorkAccount, point the shared browser view at a start
 * page with a load-state callback, and block on a modal dialog whose result becomes their return
 * value. After each finished page load, CheckAccountStateChanged or PostWorkStateChanged chooses
 * an action from the current address, fills fields through the clipboard and simulated key
 * presses, and ends the dialog through SendResult. GetBandUserNo and SetBandList then call the
 * JSON endpoints directly, using the cookies and header dictionaries that the sign-in callback
 * stores on the account.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using CefSharp;
using SnsPro.Helper;

namespace SnsPro.BandWorkers
{
    /// <summary>
    /// Holds the per-run state that the public entry points and the load callbacks share. One
    /// instance serves one account at a time, because every callback reads mainWorkAccount,
    /// linkedUrl and the posting flags from the fields below instead of from its arguments.
    /// </summary>
    public class ChromeWork
    {
        #region 속성
        /// <summary>
        /// 선택된 밴드계정
        /// </summary>
        public Models.BandWorkAccount mainWorkAccount { get; set; } = null;
        /// <summary>
        /// Reassigned from the shared browser view at the start of each load callback. Code outside
        /// the callbacks should not assume it is set before the first page load finishes.
        /// </summary>
        public CefController.GChrome gchrome = null;
        /// <summary>
        /// Address of the board that PostWorkStateChanged compares against the browser address.
        /// That callback treats "", "1" and "-1" as no active target. It sets "1" after a
        /// successful post, "-1" when a click fails, and "write Error" or "move Error" for the
        /// other failures, so later loads of the same run do nothing.
        /// </summary>
        public string linkedUrl = string.Empty;
        /// <summary>
        /// Incremented on each posting failure that sets "-1" or "move Error", and reset to 0 only
        /// after a post is submitted. It is not incremented for "write Error" and is not read
        /// inside this class.
        /// </summary>
        public int retryCount = 0;

        // 20201225 추가
        public bool isWriteHeader = false;
        /// <summary>
        /// Comma-separated list of header lines. One entry is pasted before the body on each
        /// composition pass, but only when isWriteHeader is true and this text is not empty.
        /// </summary>
        public string textWriteHeader = string.Empty;
        public bool isNextWork = false;
        /// <summary>
        /// When true, the posting flow opens the post settings and clicks the comment toggle before
        /// it submits.
        /// </summary>
        public bool isNotComment = false;
        #endregion

        #region Method
        /// <summary>
        /// 밴드 유저 정보를 가져온다
        /// </summary>
        public bool GetBandUserNo()
        {
            // Every failure path returns false, including a missing dictionary key, a network
            // error and malformed JSON. A caller therefore cannot tell from the result why no user
            // number was stored.
            try
            {
                // userNoHeader is filled by the sign-in callback from headers captured by the
                // request handler. Calling this method before a successful WorkAccountCert leaves
                // the dictionary missing or incomplete, and the lookups below throw into the catch
                // blocks.
                var workAccount = this.mainWorkAccount;
                var header = new Dictionary<string, string>();
                // Only User-Agent, akey and md are copied from the captured set, while Accept is
                // fixed here. The captured "Url" entry supplies the endpoint, so the dictionary
                // must hold all four keys.
                header.Add("User-Agent", workAccount.userNoHeader["User-Agent"]);
                header.Add("Accept", "application/json, text/javascript, */*; q=0.01");
                header.Add("akey", workAccount.userNoHeader["akey"]);
                header.Add("md", workAccount.userNoHeader["md"]);

                var Url = workAccount.userNoHeader["Url"];

                //? 20210123 : GET으로 수정
                var userResponse = Helper.WebController.GET(Url, workAccount.cookies, Encoding.UTF8, null, header, true);

                // A valid JSON response that lacks result_data or result_data.user_no returns
                // false and leaves the account's previous userNo unchanged.
                Newtonsoft.Json.Linq.JObject parsepage = Newtonsoft.Json.Linq.JObject.Parse(userResponse);
                if (parsepage["result_data"] == null)
                {
                    return false;
                }
                if (parsepage["result_data"]["user_no"] == null)
                {
                    return false;
                }
                else
                {
                    // Stored as a string whatever its JSON type, so a numeric user_no such as
                    // 12345 becomes "12345".
                    workAccount.userNo = parsepage["result_data"]["user_no"].ToString();
                }
                return true;
            }
            catch (Newtonsoft.Json.JsonReaderException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 밴드 리스트를 가지고온다 
        /// </summary>
        /// <returns></returns>
        public List<Models.Band> SetBandList()
        {
            try
            {
                var workAccount = this.mainWorkAccount;
                // This clears the account's own list before the request starts. The bands read
                // below go into a new list that is only returned, so the account's list stays
                // empty unless the caller assigns the result back.
                if (workAccount.workAccountBandList.Count > 0)
                {
                    workAccount.workAccountBandList.Clear();
                }

                var header = new Dictionary<string, string>();
                // The endpoint address travels in the same dictionary as the headers and is passed
                // by reference to WebController.Post. The four other entries must also exist in
                // bandListHeader, or the lookup throws and the method returns null.
                header.Add("Url", workAccount.bandListHeader["Url"]);
                header.Add("User-Agent", workAccount.bandListHeader["User-Agent"]);
                header.Add("Content-Type", workAccount.bandListHeader["Content-Type"]);
                header.Add("akey", workAccount.bandListHeader["akey"]);
                header.Add("md", workAccount.bandListHeader["md"]);

                string postData = string.Empty;
                // The captured ad_payload has two accepted forms. If it already contains
                // "additional_fields", it is taken as the complete form body. Otherwise it is
                // treated as a bare token and wrapped into a URL-encoded body with fixed fields,
                // so a token "abc" yields a body whose ad_token value is "abc" followed by the
                // fixed os_type, language, version, country, placement and cover_ad_count values.
                if (workAccount.bandListTokenHeader["ad_payload"].Contains("additional_fields"))
                    postData = workAccount.bandListTokenHeader["ad_payload"];
                else
                    postData = "additional_fields%5B%5D=band_creation_set_day&ad_payload=%7B%22ad_token%22%3A%22" + workAccount.bandListTokenHeader["ad_payload"] + "%22%2C%22os_type%22%3A%22pcweb%22%2C%22language%22%3A%22ko%22%2C%22agent_version%22%3A%227.4.0%22%2C%22country%22%3A%22KR%22%2C%22placement%22%3A%22main%22%2C%22cover_ad_count%22%3A2%7D";

                // The POST carries the account cookies collected by VisitorSendCookie, so the
                // request is made as the signed-in user without the browser.
                var bandListPostResult = Helper.WebController.Post(ref header, postData, workAccount.cookies);

                Newtonsoft.Json.Linq.JObject parsepage = Newtonsoft.Json.Linq.JObject.Parse(bandListPostResult);
                // If result_data or items is absent, the indexer or the foreach below throws, and
                // the catch returns null. An items array that is present but empty gives an empty
                // list instead, so null and empty mean different things to the caller.
                Newtonsoft.Json.Linq.JArray bandItems = (Newtonsoft.Json.Linq.JArray)parsepage["result_data"]["items"];
                var workAccountBandList = new List<SnsPro.Models.Band>();
                foreach (var jsonObject in bandItems)
                {
                    Models.Band band = new SnsPro.Models.Band();
                    // Each item must hold a band object with band_no, name and member_count. A
                    // missing field throws and discards the whole list, not just that entry.
                    band.no = jsonObject["band"]["band_no"].ToString();
                    // Names are HTML-decoded after JSON parsing, so an escaped quote in a name
                    // cannot break the JSON.
                    band.name = System.Web.HttpUtility.HtmlDecode(jsonObject["band"]["name"].ToString());
                    // The member count is kept as text, as it appears in the JSON, and is not
                    // parsed.
                    band.memberCnt = jsonObject["band"]["member_count"].ToString();

                    workAccountBandList.Add(band);
                }

                // The result holds one Band per JSON item, in the order the response lists them.
                return workAccountBandList;
            }
            catch (Newtonsoft.Json.JsonReaderException)
            {
                return null;
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// Replays cookies saved in customCookie into CefSharp's global cookie store so that the
        /// browser opens already signed in. Entries are separated by '$', and each entry has the
        /// form domain^name^value, the format that VisitorSendCookie writes.
        /// </summary>
        public void SetCookie()
        {
            // A trailing '$' after the last entry produces an empty final element, which the check
            // below skips.
            string[] cookies = mainWorkAccount.customCookie.Split('$');

            var globalCookieManager = CefSharp.Cef.GetGlobalCookieManager();

            foreach (var cook in cookies)
            {
                if (string.IsNullOrEmpty(cook)) continue;

                string[] arr = cook.Split('^');
                // Only domains containing band.us are replayed. Cookies collected from external
                // login hosts during sign-in are ignored here.
                if (!arr[0].Contains("band.us")) continue;

                // Each kept entry must split into at least three parts. The domain, name and value
                // are taken by position, so a value containing '^' would be cut at that character.
                CefSharp.Cookie cookieAdd = new CefSharp.Cookie();
                cookieAdd.Domain = arr[0];
                cookieAdd.Name = arr[1];
                cookieAdd.Value = arr[2];
                globalCookieManager.SetCookieAsync("https://" + cookieAdd.Domain, cookieAdd);
            }
        }

        /// <summary>
        /// 예약포스팅
        /// </summary>
        public bool PostWork(Models.BandWorkAccount workAccount)
        {
            // The account is assigned on the dispatcher thread before the cookies are replayed.
            // SetCookie reads mainWorkAccount and runs right after this call.
            ViewModels.DispatcherService.Invoke(() =>
            {
                this.mainWorkAccount = workAccount;
            });

            // Cookies must be in place before navigation starts. Otherwise the board page loads
            // signed out, the write box check in PostWorkStateChanged fails, and the run ends with
            // "write Error".
            SetCookie();
            // linkedUrl must equal the address the browser reports after loading the board
            // exactly. PostWorkStateChanged uses string equality, and any other address on its
            // first visit ends the run as "move Error".
            this.linkedUrl = "https://band.us/band/" + workAccount.workAccountBand.no;
            // The page starts loading here, and PostWorkStateChanged runs on each load-state
            // change from now until the dialog closes.
            Module_Main.webBrowserView.gChrome.RunChrome(Module_Main.webBrowserView.GetBrowser(), this.linkedUrl, "CanvasWebBrowser", null, PostWorkStateChanged);

            var isWork = false;
            // ShowDialog blocks until the callback calls SendResult or the user closes the window.
            // Only a DialogResult of true counts as success, and both false and null return false.
            Module_Main.webBrowserView.Dispatcher.Invoke(() =>
            {
                Module_Main._webBrowserWindow = Module_Main.webBrowserView;
                Module_Main.webBrowserView.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                isWork = Module_Main.webBrowserView.ShowDialog() == true;
            });

            return isWork;
        }

        /// <summary>
        /// 계정 인증
        /// </summary>
        /// <param name="workAccount"></param>
        /// <returns></returns>
        public bool WorkAccountCert(Models.BandWorkAccount workAccount)
        {
            // The account's band count, band list and displayed state are reset on the dispatcher
            // thread before the browser starts. The state text "검증중" is later compared by the
            // external login branches, which change it to "수동검증" so that their manual-login prompt
            // is shown only once.
            ViewModels.DispatcherService.Invoke(() =>
            {
                this.mainWorkAccount = workAccount;
                this.mainWorkAccount.workAccountBandCount = "0";
                this.mainWorkAccount.workAccountBandList.Clear();
                this.mainWorkAccount.displayWorkAccountState = "검증중";
            });

            // Deleting every stored cookie makes the login page start signed out, so cookies from
            // an earlier account do not carry into this one.
            CefSharp.Cef.GetGlobalCookieManager().DeleteCookies();

            // The login page is asked to return to the site root afterwards. The callback treats
            // any address under the site root, outside the auth host, as a completed sign-in.
            string url = "https://auth.band.us/login_page?next_url=https%3A%2F%2Fband.us%2F";
            Module_Main.webBrowserView.gChrome.RunChrome(Module_Main.webBrowserView.GetBrowser(), url, "CanvasWebBrowser", null, CheckAccountStateChanged);

            var isLogin = false;
            // The method returns true only when the callback reaches the success branch and calls
            // SendResult(true). Closing the window or stopping the run gives false.
            Module_Main.webBrowserView.Dispatcher.Invoke(() =>
            {
                Module_Main._webBrowserWindow = Module_Main.webBrowserView;
                Module_Main.webBrowserView.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                isLogin = Module_Main.webBrowserView.ShowDialog() == true;
            });

            return isLogin;
        }

        /// <summary>
        /// CEF의 ClipBoard.SetText() 대체용
        /// </summary>
        /// <param name="clipText"></param>
        public void SetClipBoradData(string clipText)
        {
            // The Windows Forms clipboard needs a single-threaded apartment, and the calling
            // thread may not be one. The text is therefore set on a new STA thread, and Join waits
            // for it so that the next simulated key press sees the new content.
            try
            {
                System.Threading.Thread staThread = new System.Threading.Thread(
                    delegate ()
                    {
                        try
                        {
                            // Errors are swallowed both here and around the thread. If setting the
                            // text fails, the clipboard keeps its earlier content, and the
                            // following key press works on that old text.
                            System.Windows.Forms.Clipboard.SetText(clipText);
                        }
                        catch
                        {

                        }
                    });
                // The apartment state must be set before Start, because it cannot be changed once
                // the thread is running.
                staThread.SetApartmentState(System.Threading.ApartmentState.STA);
                staThread.Start();
                staThread.Join();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 쿠키 수집 CallBack Method
        /// </summary>
        /// <param name="obj"></param>
        private void VisitorSendCookie(CefSharp.Cookie obj)
        {
            // Called by the cookie visitor once for each cookie in the browser store after a
            // successful sign-in. A cookie that cannot be added is skipped silently, and the rest
            // continue.
            try
            {
                // Each cookie is registered under both the site host and the API host.
                // GetBandUserNo and SetBandList then send it to whichever of the two their
                // captured endpoint uses.
                var cookie = new System.Net.Cookie(obj.Name, obj.Value);
                var uri = new Uri("https://band.us/");
                this.mainWorkAccount.cookies.Add(uri, cookie);
                uri = new Uri("https://api.band.us/");
                this.mainWorkAccount.cookies.Add(uri, cookie);

                // The same cookie is also appended in the domain^name^value$ form that SetCookie
                // parses. For example, domain ".band.us", name "a" and value "b" append
                // "band.us^a^b$". Nothing here clears customCookie, so repeated sign-ins keep
                // adding entries.
                this.mainWorkAccount.customCookie += obj.Domain.TrimStart('.') + "^" + obj.Name + "^" + obj.Value + "$";
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Event

        /// <summary>
        /// 계정인증 CallBack Method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void CheckAccountStateChanged(object sender, CefSharp.LoadingStateChangedEventArgs e)
        {
            // Runs on every loading-state change during sign-in and acts only once a page has
            // finished loading. It reads the current address and the page source, counts visits
            // per address in TryCheckAccount, and runs the one branch that matches the address.
            // Each await on TaskDelay ends the handler early when it reports true.
            try
            {
                // Refreshed on each call so that the handler always drives the browser object
                // currently held by the shared view.
                gchrome = Module_Main.webBrowserView.gChrome;
                // Loading-start events are ignored, so each page is handled once, after it has
                // finished loading.
                if (!e.IsLoading)
                {
                    var chromeAddress = string.Empty;
                    // The browser address is read on the view's dispatcher thread, and that value
                    // is kept for the whole call. Later address tests in this method use this
                    // snapshot, not the browser's address at the time of the test.
                    Module_Main.webBrowserView.Dispatcher.Invoke(() =>
                    {
                        chromeAddress = this.gchrome.container.Address;// 현재 URL
                    });

                    // The blank page shown before the first real navigation is not handled.
                    if (chromeAddress != "about:blank")
                    {
                        if (mainWorkAccount != null)
                        {
                            // A 5-second wait lets scripts on the loaded page settle before any
                            // element is touched.
                            if (await gchrome.TaskDelay(5000)) return;

                            try
                            {

                                // Cancelling the view's TaskManager is wrapped in its own try, so
                                // a failure there does not stop this handler.
                                if (gchrome.TaskManager != null)
                                {
                                    gchrome.TaskManager.Cancel();
                                }
                            }
                            catch
                            {
                            }

                            // The page source is fetched synchronously on the dispatcher thread
                            // through .Result. If the browser control is null or already disposed,
                            // the handler stops here.
                            var source = string.Empty;
                            if (gchrome.container != null && !gchrome.container.IsDisposed)
                                ViewModels.DispatcherService.Invoke(() =>
                                {
                                    source = gchrome.container.GetSourceAsync().Result;
                                });
                            else
                                return;

                            // TryCheckAccount counts how many times each address has loaded. The
                            // first load stores 0, and every repeat adds 1, so a page loaded three
                            // times holds 2. Branches that test for a value below 1 act only on
                            // the first load of an exact address.
                            if (gchrome.TryCheckAccount.Keys.Contains(chromeAddress))
                            {
                                gchrome.TryCheckAccount[chromeAddress]++;
                            }
                            else
                            {
                                gchrome.TryCheckAccount.Add(chromeAddress, 0);
                            }

                            // On the recaptcha validation page, the regex looks for a challenge
                            // iframe. With case ignored and any non-word characters allowed
                            // between the words, a source containing title="reCAPTCHA challenge"
                            // matches and the user is asked to solve it manually.
                            if (chromeAddress.StartsWith("https://auth.band.us/b/validation/recaptcha?"))//레캡챠
                            {
                                if (System.Text.RegularExpressions.Regex.IsMatch(source, "(?ix)<iframe[^\\w]*?title=\"recaptcha[^\\w]*?challenge\""))
                                {
                                    System.Windows.Forms.MessageBox.Show("캡처해제를 수동으로 진행 해주세요.");
                                }
                                else
                                {
                                    // This path applies when no challenge is visible. After 20
                                    // seconds it compares the address snapshot from the start of
                                    // this call against the phone-login continuation prefix, and
                                    // shows the manual-login message only when that comparison
                                    // holds.
                                    if (await gchrome.TaskDelay(20000)) return;
                                    if (chromeAddress.StartsWith("https://auth.band.us/continue_phone_login?"))
                                    {
                                        System.Windows.Forms.MessageBox.Show("로그인을 수동으로 진행하거나 작업정지를 클릭하여 주세요.");
                                    }
                                }
                            }
                            else if (chromeAddress.Contains("https://auth.band.us/login_page?"))
                            {
                                // The first frame whose URL contains the auth host is searched
                                // for. Its id stays -1 when none is found, and the handler then
                                // leaves without clicking anything, which avoids acting on a page
                                // that has not loaded its login frame.
                                long iframe_id = -1;

                                var frame_id_list = gchrome.container.GetBrowser().GetFrameIdentifiers();
                                foreach (var tem_id in frame_id_list)
                                {
                                    if (gchrome.container.GetBrowser().GetFrame(tem_id).Url?.Contains("https://auth.band.us") ?? false)
                                    {
                                        iframe_id = tem_id;
                                        break;
                                    }
                                }
                                if (iframe_id == -1) return;
                                // The keep-me-logged-in box is clicked first, followed by two
                                // separate 1-second waits, each of which can end the handler.
                                gchrome.ClickWebElement("#keep_me_logged_in");
                                if (await gchrome.TaskDelay(1000))
                                {
                                    System.Diagnostics.Debug.WriteLine("await this.TaskDelay(1000) return");
                                    return;
                                }
                                if (await gchrome.TaskDelay(1000))
                                {
                                    System.Diagnostics.Debug.WriteLine("await this.TaskDelay(1000) return");
                                    return;
                                }


                                // The button is chosen by the login type text. "휴대폰", "이메일", "네이버"
                                // and "페북" each have their own selector, and any other value,
                                // including an empty one, clicks the last external-login selector.
                                switch (this.mainWorkAccount.workAccountLoginType)
                                {
                                    case "휴대폰":
                                        {
                                            gchrome.ClickWebElement("#phone_login_a");
                                            break;
                                        }
                                    case "이메일":
                                        {
                                            gchrome.ClickWebElement("#email_login_a");
                                            break;
                                        }
                                    case "네이버":
                                        {
                                            gchrome.ClickWebElement(".uBtn.-icoType.-naver.externalLogin");
                                            break;
                                        }
                                    case "페북":
                                        {
                                            gchrome.ClickWebElement(".uBtn.-icoType.-facebook.externalLogin");
                                            break;
                                        }
                                    default:
                                        {
                                            gchrome.ClickWebElement(".uBtn.-icoType.-apple.externalLogin");
                                            break;
                                        }
                                }
                            }
                            else if (chromeAddress.Contains("https://auth.band.us/phone_login?"))
                            {
                                long iframe_id = -1;

                                var frame_id_list = gchrome.container.GetBrowser().GetFrameIdentifiers();
                                foreach (var tem_id in frame_id_list)
                                {
                                    if (gchrome.container.GetBrowser().GetFrame(tem_id).Url?.Contains("https://auth.band.us") ?? false)
                                    {
                                        iframe_id = tem_id;
                                        break;
                                    }
                                }
                                if (iframe_id == -1) return;
                                // The account id goes to the clipboard before the phone number
                                // field inside the found frame is clicked. The "붙" key press then
                                // applies it, and no confirm click follows on this page.
                                SetClipBoradData(mainWorkAccount.workAccountId);
                                gchrome.ClickWebElementScript("#input_local_phone_number", iframe_id);
                                gchrome.KeyPressWebElement("붙");
                                if (await gchrome.TaskDelay(1000)) return;
                            }
                            else if (chromeAddress.Contains("https://auth.band.us/continue_phone_login?"))
                            {
                                // On the phone-login continuation page, the password is entered
                                // only on the first load of this exact address. A reload with the
                                // same address does nothing, which stops the password from being
                                // entered twice.
                                if (!gchrome.TryCheckAccount.ContainsKey(chromeAddress)) return;
                                if (gchrome.TryCheckAccount[chromeAddress] < 1)
                                {
                                    long iframe_id = -1;

                                    var frame_id_list = gchrome.container.GetBrowser().GetFrameIdentifiers();
                                    foreach (var tem_id in frame_id_list)
                                    {
                                        if (gchrome.container.GetBrowser().GetFrame(tem_id).Url?.Contains("https://auth.band.us") ?? false)
                                        {
                                            iframe_id = tem_id;
                                            break;
                                        }
                                    }
                                    if (iframe_id == -1) return;
                                    SetClipBoradData(this.mainWorkAccount.workAccountPwd);
                                    // This click passes no frame id, unlike the phone number field
                                    // on the previous page. After the "붙" key press, the confirm
                                    // button is clicked once 1 second has passed.
                                    gchrome.ClickWebElementScript("#pw");
                                    gchrome.KeyPressWebElement("붙");

                                    if (await gchrome.TaskDelay(1000)) return;

                                    gchrome.ClickWebElementScript(".uBtn.-tcType.-confirm");
                                    if (await gchrome.TaskDelay(20000)) return;
                                    // The address snapshot was taken before the waits and already
                                    // matches this prefix. The manual-login message therefore
                                    // appears once the 20-second wait ends without TaskDelay
                                    // reporting true.
                                    if (chromeAddress.StartsWith("https://auth.band.us/continue_phone_login?"))
                                    {
                                        System.Windows.Forms.MessageBox.Show("로그인을 수동으로 진행하거나 작업정지를 클릭하여 주세요.");
                                    }
                                }
                            }
                            else if (chromeAddress.Contains("https://auth.band.us/b/validation/phone_number?"))
                            {
                                // On the phone number validation page, the account state switches
                                // to "수동검증" on the first load and the prompt is shown once. Later
                                // loads of this page skip the prompt but still run the captcha
                                // check below.
                                if (mainWorkAccount.displayWorkAccountState.Equals("수동검증") == false)
                                {
                                    mainWorkAccount.displayWorkAccountState = "수동검증";
                                    System.Windows.Forms.MessageBox.Show("인증번호 입력 및 로그인을 수동으로 진행해 주세요.");
                                }
                                // Uses the same challenge-iframe pattern as the recaptcha branch,
                                // applied to the source read at the start of this call.
                                if (System.Text.RegularExpressions.Regex.IsMatch(source, "(?ix)<iframe[^\\w]*?title=\"recaptcha[^\\w]*?challenge\""))
                                {
                                    System.Windows.Forms.MessageBox.Show("캡처해제를 수동으로 진행 해주세요.");
                                }
                                else
                                {
                                    if (await gchrome.TaskDelay(20000)) return;
                                    if (chromeAddress.StartsWith("https://auth.band.us/b/validation/phone_number?"))
                                    {
                                        System.Windows.Forms.MessageBox.Show("로그인을 수동으로 진행하거나 작업정지를 클릭하여 주세요.");
                                    }
                                }
                            }
                            else if (chromeAddress.Contains("https://auth.band.us/email_login?"))
                            {
                                long iframe_id = -1;

                                var frame_id_list = gchrome.container.GetBrowser().GetFrameIdentifiers();
                                foreach (var tem_id in frame_id_list)
                                {
                                    if (gchrome.container.GetBrowser().GetFrame(tem_id).Url?.Contains("https://auth.band.us") ?? false)
                                    {
                                        iframe_id = tem_id;
                                        break;
                                    }
                                }
                                if (iframe_id == -1) return;
                                // For email login, the id is entered in the email field and the
                                // confirm button inside the found auth frame is clicked. A
                                // 20-second wait follows before the manual-login message.
                                SetClipBoradData(mainWorkAccount.workAccountId);
                                gchrome.ClickWebElementScript("#input_email");
                                gchrome.KeyPressWebElement("붙");
                                if (await gchrome.TaskDelay(1000)) return;

                                gchrome.ClickWebElementScript(".uBtn.-tcType.-confirm", iframe_id);
                                if (await gchrome.TaskDelay(20000)) return;
                                if (chromeAddress.StartsWith("https://auth.band.us/email_login?"))
                                {
                                    System.Windows.Forms.MessageBox.Show("로그인을 수동으로 진행하거나 작업정지를 클릭하여 주세요.");
                                }
                            }
                            else if (chromeAddress.Contains("https://auth.band.us/continue_email_login"))
                            {
                                long iframe_id = -1;

                                var frame_id_list = gchrome.container.GetBrowser().GetFrameIdentifiers();
                                foreach (var tem_id in frame_id_list)
                                {
                                    if (gchrome.container.GetBrowser().GetFrame(tem_id).Url?.Contains("https://auth.band.us") ?? false)
                                    {
                                        iframe_id = tem_id;
                                        break;
                                    }
                                }
                                if (iframe_id == -1) return;

                                // The password is entered in the same way as on the phone
                                // continuation page. Unlike that branch, this one does not check
                                // the visit count, so every load of this address repeats the
                                // entry.
                                SetClipBoradData(this.mainWorkAccount.workAccountPwd);
                                gchrome.ClickWebElementScript("#pw");
                                gchrome.KeyPressWebElement("붙");
                                if (await gchrome.TaskDelay(1000)) return;

                                gchrome.ClickWebElementScript(".uBtn.-tcType.-confirm", iframe_id);

                                // The source tested here was read before the confirm click, so the
                                // regex sees the page as it was when loading finished, not the
                                // result of the click.
                                if (System.Text.RegularExpressions.Regex.IsMatch(source, "(?ix)<iframe[^\\w]*?title=\"recaptcha[^\\w]*?challenge\""))
                                {
                                    System.Windows.Forms.MessageBox.Show("캡처해제를 수동으로 진행 해주세요.");
                                }
                                else
                                {
                                    if (await gchrome.TaskDelay(20000)) return;
                                    if (chromeAddress.StartsWith("https://auth.band.us/continue_email_login"))
                                    {
                                        System.Windows.Forms.MessageBox.Show("로그인을 수동으로 진행하거나 작업정지를 클릭하여 주세요.");
                                    }
                                }
                            }
                            else if (chromeAddress.Contains("https://nid.naver.com/oauth2.0/authorize?"))
                            {
                                // On the external OAuth authorize page, credentials are entered
                                // only on the first load of the exact address. The frame is
                                // matched by the authorize address itself and not by the auth
                                // host.
                                if (!gchrome.TryCheckAccount.ContainsKey(chromeAddress)) return;
                                if (gchrome.TryCheckAccount[chromeAddress] < 1)
                                {
                                    long iframe_id = -1;

                                    var frame_id_list = gchrome.container.GetBrowser().GetFrameIdentifiers();
                                    foreach (var tem_id in frame_id_list)
                                    {
                                        if (gchrome.container.GetBrowser().GetFrame(tem_id).Url?.Contains("https://nid.naver.com/oauth2.0/authorize?") ?? false)
                                        {
                                            iframe_id = tem_id;
                                            break;
                                        }
                                    }
                                    if (iframe_id == -1) return;

                                    // The id is entered, then the "탭" key is sent. After a
                                    // 1-second wait, the password field in the same frame is
                                    // clicked and the password is entered.
                                    SetClipBoradData(this.mainWorkAccount.workAccountId);
                                    gchrome.ClickWebElementScript("#id", iframe_id);
                                    gchrome.KeyPressWebElement("붙");
                                    gchrome.KeyPressWebElement("탭");
                                    if (await gchrome.TaskDelay(1000)) return;
                                    SetClipBoradData(this.mainWorkAccount.workAccountPwd);
                                    gchrome.ClickWebElementScript("#pw", iframe_id);
                                    gchrome.KeyPressWebElement("붙");

                                    if (await gchrome.TaskDelay(1000)) return;
                                    try
                                    {
                                        // The fallback selector is clicked only if the first click
                                        // throws. A false result from the first click is not
                                        // checked, so no fallback happens in that case.
                                        gchrome.ClickWebElement("#keep");
                                    }
                                    catch
                                    {

                                        gchrome.ClickWebElement("#label_login_chk");
                                    }
                                    if (await gchrome.TaskDelay(1000)) return;
                                    try
                                    {

                                        // The login button follows the same rule, trying the
                                        // second selector only when the first click throws.
                                        gchrome.ClickWebElement(".btn_login");// 네이버 로그인
                                    }
                                    catch
                                    {
                                        gchrome.ClickWebElement(".btn_global");
                                    }
                                    if (await gchrome.TaskDelay(20000)) return;
                                    if (chromeAddress.StartsWith("https://nid.naver.com/oauth2.0/authorize?"))
                                    {
                                        System.Windows.Forms.MessageBox.Show("로그인을 수동으로 진행하거나 작업정지를 클릭하여 주세요.");
                                    }
                                }
                            }
                            else if (chromeAddress.Contains("contactInfo")
                                || chromeAddress.Contains("deviceConfirm")
                                )
                            {
                                // Addresses containing "contactInfo" or "deviceConfirm" send the
                                // browser back to the site root. The resulting load then either
                                // reaches the success branch or is sent back to the login page.
                                gchrome.container.Load("https://band.us/");
                            }
                            else if (chromeAddress.StartsWith("https://nid.naver.com/login/ext/deviceConfirm.nhn?"))
                            {
                                if (!gchrome.ClickWebElement("new.dontsave"))
                                {
                                    System.Windows.Forms.MessageBox.Show("로그인을 수동으로 진행해주신다음 확인을 눌러주세요.");
                                }
                            }
                            else if (chromeAddress.StartsWith("https://www.facebook.com/login.php?skip_api_login"))
                            {
                                // On the external login page that the skip_api_login address leads
                                // to, the id and password are entered on the first load only. The
                                // frame is matched by that service's host, and the "탭" key moves
                                // focus from the id field to the password field.
                                if (!gchrome.TryCheckAccount.ContainsKey(chromeAddress)) return;
                                if (gchrome.TryCheckAccount[chromeAddress] < 1)
                                {
                                    long iframe_id = -1;

                                    var frame_id_list = gchrome.container.GetBrowser().GetFrameIdentifiers();
                                    foreach (var tem_id in frame_id_list)
                                    {
                                        if (gchrome.container.GetBrowser().GetFrame(tem_id).Url?.Contains("https://www.facebook.com") ?? false)
                                        {
                                            iframe_id = tem_id;
                                            break;
                                        }
                                    }
                                    if (iframe_id == -1) return;
                                    SetClipBoradData(this.mainWorkAccount.workAccountId);
                                    gchrome.ClickWebElementScript("#email", iframe_id);
                                    gchrome.KeyPressWebElement("붙");
                                    if (await gchrome.TaskDelay(1000)) return;
                                    gchrome.KeyPressWebElement("탭");

                                    SetClipBoradData(this.mainWorkAccount.workAccountPwd);
                                    gchrome.KeyPressWebElement("붙");
                                    if (await gchrome.TaskDelay(1000)) return;

                                    // The offline_access box is clicked, then the login button,
                                    // each after its own wait.
                                    gchrome.ClickWebElementScript("#offline_access");
                                    if (await gchrome.TaskDelay(1000)) return;

                                    gchrome.ClickWebElementScript("#loginbutton");
                                    if (await gchrome.TaskDelay(20000)) return;
                                    // After 20 seconds, a state still equal to "검증중" is switched
                                    // to "수동검증" before the prompt appears. Later loads of this
                                    // page, or of the device-based login page, therefore do not
                                    // repeat the message.
                                    if (chromeAddress.StartsWith("https://www.facebook.com/login.php?skip_api_login") && this.mainWorkAccount.displayWorkAccountState.Equals("검증중"))
                                    {
                                        this.mainWorkAccount.displayWorkAccountState = "수동검증";
                                        System.Windows.Forms.MessageBox.Show("로그인을 수동으로 진행하거나 작업정지를 클릭하여 주세요.");
                                        return;
                                    }
                                }
                            }
                            else if (chromeAddress.StartsWith("https://www.facebook.com/login/device-based/regular/login/") && mainWorkAccount.workAccountLoginType.Equals("페북") && mainWorkAccount.displayWorkAccountState.Equals("검증중"))
                            {
                                this.mainWorkAccount.displayWorkAccountState = "수동검증";
                                System.Windows.Forms.MessageBox.Show("로그인을 수동으로 진행하거나 작업정지를 클릭하여 주세요.");
                                return;
                            }
                            else if (chromeAddress.StartsWith("https://appleid.apple.com/auth/authorize?"))
                            {
                                if (!gchrome.TryCheckAccount.ContainsKey(chromeAddress)) return;
                                if (gchrome.TryCheckAccount[chromeAddress] < 1)
                                {
                                    // Three page elements are removed before the fields are used,
                                    // with a 100-millisecond wait after each removal.
                                    gchrome.RemoveWebElement("#ac-globalnav");//애플 상단 이미지를 제거
                                    if (await gchrome.TaskDelay(100)) return;
                                    gchrome.RemoveWebElement("#ac-localnav");//애플 하단을 제거
                                    if (await gchrome.TaskDelay(100)) return;
                                    gchrome.RemoveWebElement(".ac-gn-blur");//애플 로컬 상단 이미지을 제거
                                    if (await gchrome.TaskDelay(100)) return;
                                    // The id is entered and the "엔" key sent, then a 3-second wait
                                    // passes before the password is entered the same way.
                                    SetClipBoradData(this.mainWorkAccount.workAccountId);
                                    gchrome.ClickWebElementScript("#account_name_text_field");
                                    gchrome.KeyPressWebElement("붙");
                                    if (await gchrome.TaskDelay(1000)) return;
                                    gchrome.KeyPressWebElement("엔");
                                    if (await gchrome.TaskDelay(3000)) return;
                                    SetClipBoradData(this.mainWorkAccount.workAccountPwd);
                                    gchrome.ClickWebElementScript("#password_text_field");
                                    gchrome.KeyPressWebElement("붙");
                                    if (await gchrome.TaskDelay(1000)) return;
                                    gchrome.KeyPressWebElement("엔");
                                    if (await gchrome.TaskDelay(20000)) return;
                                    if (chromeAddress.StartsWith("https://appleid.apple.com/auth/authorize?"))
                                    {
                                        System.Windows.Forms.MessageBox.Show("로그인을 수동으로 진행하거나 작업정지를 클릭하여 주세요.");
                                        return;
                                    }
                                }
                            }
                            else
                            {
                                // Any address under the site root outside the auth host counts as
                                // a completed sign-in. The account is marked as certified before
                                // cookies and headers are collected.
                                if (chromeAddress.StartsWith("https://band.us/"))
                                {
                                    this.mainWorkAccount.isCert = true;

                                    // Blocks the current thread for 7 seconds before the cookie
                                    // store is read.
                                    System.Threading.Thread.Sleep(7000);

                                    var cookieManager = CefSharp.Cef.GetGlobalCookieManager();
                                    var visitor = new CefController.CookieVisitor();

                                    // Each visited cookie is passed to VisitorSendCookie, which
                                    // adds it to the account's cookie container and to
                                    // customCookie.
                                    visitor.SendCookie += VisitorSendCookie;

                                    // The visitor walks the global cookie store, which
                                    // WorkAccountCert emptied before the login page opened. It
                                    // therefore holds the cookies set during this sign-in.
                                    cookieManager.VisitAllCookies(visitor);

                                    // 밴드리스트, userNo 획득 쿠키 획득
                                    this.mainWorkAccount.bandListHeader = gchrome._GRequestHandler.GetBandListHeader;
                                    this.mainWorkAccount.bandListTokenHeader = gchrome._GRequestHandler.GetBandListTokenHeader;
                                    this.mainWorkAccount.userNoHeader = gchrome._GRequestHandler.GetUserNoHeader;

                                    if (await gchrome.TaskDelay(5000)) return;

                                    // IsEnd is set before SendResult(true) closes the dialog, so
                                    // WorkAccountCert returns true.
                                    gchrome.IsEnd = true;

                                    gchrome.webWindow.Dispatcher.Invoke(() =>
                                    {
                                        Module_Main.webBrowserView.SendResult(true);
                                    });

                                }
                                else if (chromeAddress.StartsWith("https://nid.naver.com/nidlogin.login"))
                                {
                                    // The external login form page gets only the manual captcha
                                    // prompt. No input is made, and the user is expected to
                                    // complete the step.
                                    System.Windows.Forms.MessageBox.Show("캡처해제를 수동으로 진행 해주세요.");
                                }
                                else
                                {
                                    // 예상치 못한 주소로 가버렸을 땐 로그인 페이지로 다시 가기.
                                    gchrome.container.Load("https://auth.band.us/login_page?next_url=https%3A%2F%2Fband.us%2F");
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are reported in a message box only while the run has not been stopped.
                // After a stop, errors from pending callbacks are silently dropped.
                if (Module_Main.IsWorkStop == false)
                {
                    ViewModels.DispatcherService.Invoke(() =>
                    {
                        Module_Main.ShowMessageBox("", "작업 간 예외상황 감지되었습니다 :: " + ex.ToString());
                    });
                }
            }

            return;
        }



        public async void PostWorkStateChanged(object sender, CefSharp.LoadingStateChangedEventArgs e)
        {
            // Posting counterpart of the sign-in handler, sharing its first steps: the wait, the
            // source read and the visit counting. It acts only when the loaded address equals
            // linkedUrl on its first load. It then writes the optional header line and the body
            // with its images, submits, and reports through SendResult. Every failure sets
            // linkedUrl to an error marker, which makes later loads skip the work.
            try
            {
                gchrome = Module_Main.webBrowserView.gChrome;
                if (!e.IsLoading)
                {
                    var chromeAddress = string.Empty;
                    Module_Main.webBrowserView.Dispatcher.Invoke(() =>
                    {
                        chromeAddress = this.gchrome.container.Address;// 현재 URL
                    });

                    if (chromeAddress != "about:blank")
                    {
                        if (mainWorkAccount != null)
                        {
                            if (await gchrome.TaskDelay(5000)) return;

                            try
                            {

                                if (gchrome.TaskManager != null)
                                {
                                    gchrome.TaskManager.Cancel();
                                }
                            }
                            catch
                            {
                            }

                            var source = string.Empty;
                            if (gchrome.container != null && !gchrome.container.IsDisposed)
                                ViewModels.DispatcherService.Invoke(() =>
                                {
                                    source = gchrome.container.GetSourceAsync().Result;
                                });
                            else
                                return;

                            if (gchrome.TryCheckAccount.Keys.Contains(chromeAddress))
                            {
                                gchrome.TryCheckAccount[chromeAddress]++;
                            }
                            else
                            {
                                gchrome.TryCheckAccount.Add(chromeAddress, 0);
                            }

                            // After a success ("1") or a click failure ("-1"), and also while
                            // linkedUrl is empty, no load does anything. A page that loads again
                            // after the dialog result is set therefore does not post a second
                            // time.
                            if (this.linkedUrl != "" && this.linkedUrl != "1" && this.linkedUrl != "-1")
                            {
                                // The board address must match exactly, so a redirect that adds a
                                // path or query falls into the "move Error" branch below.
                                if (chromeAddress == this.linkedUrl)//타임라인
                                {
                                    if (!gchrome.TryCheckAccount.ContainsKey(chromeAddress)) return;
                                    if (gchrome.TryCheckAccount[chromeAddress] < 1)
                                    {

                                        // The write box must be present before anything is typed.
                                        // Without it, the run ends as "write Error" and retryCount
                                        // is not raised.
                                        if (gchrome.CheckWebElement(".cPostWrite.gContentCardShadow"))//입력창 add 클래스 속성값 
                                        {
                                            // The side section and the header are removed, with
                                            // short waits after each removal.
                                            gchrome.RemoveWebElement("#lnb");//왼쪽 섹션 제거
                                            if (await gchrome.TaskDelay(100)) return;
                                            gchrome.RemoveWebElement("#header");//상단 리스트 제거
                                            if (await gchrome.TaskDelay(100)) return;
                                            // Each pass of this loop composes the whole post again
                                            // from the start. The loop repeats only when the
                                            // disabled-style submit button below can be clicked.
                                            // Every other path leaves through a return.
                                            while (true)
                                            {
                                                // A failed click on the write box ends the run with
                                                // "-1" and raises retryCount, so the caller sees a
                                                // failure that can be retried.
                                                if (!gchrome.ClickWebElement(".cPostWrite.gContentCardShadow"))//입력창 클릭
                                                {
                                                    this.linkedUrl = "-1";
                                                    this.retryCount++;
                                                    gchrome.webWindow.Dispatcher.Invoke(() =>
                                                    {
                                                        Module_Main.webBrowserView.SendResult(false);
                                                    });
                                                    return;
                                                }

                                                //포스팅 헤드
                                                if (this.isWriteHeader && this.textWriteHeader.Length > 0)
                                                {
                                                    // One header entry is chosen: the list is split on
                                                    // commas, reordered by Shuffle, and the first entry
                                                    // is used. With "A, B", either "A" or "B" is
                                                    // entered, trimmed and followed by a newline, and
                                                    // two "하" key presses follow.
                                                    var write_str_list = this.textWriteHeader.Split(',').ToList();
                                                    write_str_list.Shuffle();
                                                    SetClipBoradData(write_str_list[0].Trim() + "\n");
                                                    if (await gchrome.TaskDelay(1000)) return;
                                                    gchrome.KeyPressWebElement("붙");
                                                    if (await gchrome.TaskDelay(1000)) return;
                                                    gchrome.KeyPressWebElement("하");
                                                    if (await gchrome.TaskDelay(100)) return;
                                                    gchrome.KeyPressWebElement("하");


                                                    if (await gchrome.TaskDelay(5000)) return;

                                                }

                                                // 본문
                                                string[] post_image_arr = Regex.Matches(mainWorkAccount.workAccountContent.postContent, "(?ix){([^}]*?)}").Cast<Match>().Select(item => item.Groups[1].ToString().Trim()).ToArray();
                                                string post_content = Regex.Replace(mainWorkAccount.workAccountContent.postContent, "(?ix){[^}]*?}", "{}");
                                                // StrSplit separates the text on the "{}" markers.
                                                // For "Hi {a.jpg} bye", the text parts are "Hi " and
                                                // " bye" and the image list is ["a.jpg"].
                                                var post_content_arr = post_content.StrSplit("{}");
                                                int post_image_index = 0;

                                                // Text parts and images alternate: part i is entered
                                                // first, then image i if one is left. In the
                                                // example, "Hi" is entered, then a.jpg is attached,
                                                // then "bye" is entered. Parts that hold only
                                                // whitespace are not entered, but their image slot
                                                // is still used.
                                                for (int i = 0; i < post_content_arr.Length; i++)
                                                {
                                                    var content = post_content_arr[i];
                                                    if (content.Trim().Length > 0)
                                                    {
                                                        SetClipBoradData(content.Trim());
                                                        if (await gchrome.TaskDelay(1000)) return;
                                                        gchrome.KeyPressWebElement("붙");
                                                        if (await gchrome.TaskDelay(1000)) return;
                                                        gchrome.KeyPressWebElement("하");
                                                        if (await gchrome.TaskDelay(100)) return;
                                                        gchrome.KeyPressWebElement("하");
                                                        if (await gchrome.TaskDelay(5000)) return;
                                                    }
                                                    // A text part beyond the last image gets no
                                                    // attachment, because the image index has already
                                                    // passed the end of the list.
                                                    if (post_image_arr.Length != 0 && post_image_index < post_image_arr.Length)
                                                    {
                                                        // Entries containing "■LinkPath::" use up their slot
                                                        // without being attached, and continue skips the
                                                        // 5-second wait that follows an image.
                                                        if (post_image_arr[post_image_index].Contains("■LinkPath::"))
                                                        {
                                                            post_image_index++;
                                                            continue;
                                                        }

                                                        // A name from the braces is taken as relative to the
                                                        // account's image folder. So folder "C:\img" and
                                                        // name "a.jpg" give "C:\img\a.jpg".
                                                        var image_path = mainWorkAccount.workAccountContent.postImageFolderPath + "\\" + post_image_arr[post_image_index];
                                                        // When no folder is set, or the name starts with
                                                        // that image host, the name is treated as a URL and
                                                        // downloaded to TempImg.jpg in the startup folder.
                                                        // Any earlier copy is deleted first, so a failed
                                                        // download does not reuse an old image.
                                                        if (mainWorkAccount.workAccountContent.postImageFolderPath.Equals(string.Empty) || post_image_arr[post_image_index].StartsWith("https://coresos-phinf.pstatic.net"))
                                                        {
                                                            var TempPath = System.Windows.Forms.Application.StartupPath + "\\TempImg.jpg";
                                                            if (System.IO.File.Exists(TempPath)) System.IO.File.Delete(TempPath);
                                                            if (Helper.WebController.DownImage(new Dictionary<string, string>()
                                                            {
                                                                { "Url", post_image_arr[post_image_index] },
                                                                { "File", TempPath }
                                                            })) image_path = TempPath;
                                                        }

                                                        // The index advances before the file check. A
                                                        // missing file therefore uses up its slot and is
                                                        // skipped without an error.
                                                        post_image_index++;

                                                        if (System.IO.File.Exists(image_path))
                                                        {
                                                            // A new DialogHandler built from image_path is
                                                            // attached before the attach button is clicked. The
                                                            // 2-second wait follows before the click.
                                                            gchrome.container.DialogHandler = new CefController.DialogHandler(image_path);
                                                            if (await gchrome.TaskDelay(2000)) return;
                                                            // A failed click on the attach button ends the run
                                                            // with "-1" and raises retryCount.
                                                            if (!gchrome.ClickWebElement("div.cPostWrite div.buttonArea._bottomToolbar ul li label"))//파일버튼
                                                            {
                                                                this.linkedUrl = "-1";
                                                                this.retryCount++;
                                                                gchrome.webWindow.Dispatcher.Invoke(() =>
                                                                {
                                                                    Module_Main.webBrowserView.SendResult(false);
                                                                });
                                                                return;
                                                            }
                                                            // Ten seconds are allowed for the attachment before
                                                            // the confirm button is clicked. Two "하" key presses
                                                            // follow so that typing continues below the image.
                                                            if (await gchrome.TaskDelay(10000)) return;

                                                            gchrome.ClickWebElement("footer button.uButton.-confirm");//첨부확인
                                                            if (await gchrome.TaskDelay(5000)) return;
                                                            gchrome.KeyPressWebElement("하");
                                                            if (await gchrome.TaskDelay(1000)) return;
                                                            gchrome.KeyPressWebElement("하");
                                                            if (await gchrome.TaskDelay(1000)) return;


                                                        }
                                                        if (await gchrome.TaskDelay(5000)) return;
                                                    }
                                                }


                                                // With comments disabled, the settings area is
                                                // opened, the comment toggle is clicked, and the
                                                // setting is confirmed before the submit step.
                                                if (isNotComment)
                                                {
                                                    gchrome.ClickWebElement(".settingArea");
                                                    if (await gchrome.TaskDelay(1000)) return;
                                                    gchrome.ClickWebElement("#comment_enable");
                                                    if (await gchrome.TaskDelay(1000)) return;
                                                    gchrome.ClickWebElement("footer button.uButton.-confirm");
                                                }
                                                // The submit button is clicked inside the first
                                                // frame whose URL contains the site root. If no such
                                                // frame exists, IsEnd is set and the handler returns
                                                // without calling SendResult, so the dialog remains
                                                // open.
                                                long iframe_id = -1;

                                                var frame_id_list = gchrome.container.GetBrowser().GetFrameIdentifiers();
                                                foreach (var tem_id in frame_id_list)
                                                {
                                                    if (gchrome.container.GetBrowser().GetFrame(tem_id).Url?.Contains("https://band.us/") ?? false)
                                                    {
                                                        iframe_id = tem_id;
                                                        break;
                                                    }
                                                }
                                                if (iframe_id == -1)
                                                {
                                                    gchrome.IsEnd = true;
                                                    return;
                                                }

                                                // If the disabled-style submit button accepts a
                                                // click, the loop composes the post again from the
                                                // write box. A second pass types the header and body
                                                // again.
                                                if (gchrome.ClickWebElement(".uButton.-sizeM.-disabled._btnSubmitPost"))
                                                    continue;

                                                // The first submit click runs inside the found
                                                // frame. If it fails, the run ends with "-1" and
                                                // retryCount is raised.
                                                if (!gchrome.ClickWebElementScript(".uButton.-sizeM._btnSubmitPost.-confirm", iframe_id))//게시버튼
                                                {
                                                    this.linkedUrl = "-1";
                                                    this.retryCount++;
                                                    gchrome.webWindow.Dispatcher.Invoke(() =>
                                                    {
                                                        Module_Main.webBrowserView.SendResult(false);
                                                    });
                                                    return;
                                                }

                                                // After the first submit, the list item and its
                                                // confirm button are clicked, with a 3-second wait
                                                // after each. The submit button is then clicked a
                                                // second time, and that click also must succeed.
                                                gchrome.ClickWebElement(".flexList");
                                                if (await gchrome.TaskDelay(3000)) return;
                                                gchrome.ClickWebElement("button.uButton.-confirm._btnConfirm");
                                                if (await gchrome.TaskDelay(3000)) return;

                                                if (!gchrome.ClickWebElementScript(".uButton.-sizeM._btnSubmitPost.-confirm", iframe_id))//게시버튼
                                                {
                                                    this.linkedUrl = "-1";
                                                    this.retryCount++;
                                                    gchrome.webWindow.Dispatcher.Invoke(() =>
                                                    {
                                                        Module_Main.webBrowserView.SendResult(false);
                                                    });
                                                    return;
                                                }
                                                if (await gchrome.TaskDelay(1000)) return;

                                                // On success, retryCount is reset and linkedUrl
                                                // becomes "1", which the check at the top of this
                                                // section treats as finished. SendResult(true) then
                                                // makes PostWork return true.
                                                this.retryCount = 0;
                                                this.linkedUrl = "1";
                                                gchrome.webWindow.Dispatcher.Invoke(() =>
                                                {
                                                    Module_Main.webBrowserView.SendResult(true);
                                                });
                                                return;
                                            }


                                        }
                                        else
                                        {
                                            // "write Error" means the board page loaded but showed
                                            // no write box. The run fails without changing
                                            // retryCount, unlike the click and move failures.
                                            this.linkedUrl = "write Error";
                                            gchrome.webWindow.Dispatcher.Invoke(() =>
                                            {
                                                Module_Main.webBrowserView.SendResult(false);
                                            });

                                        }

                                        return;

                                    }
                                }
                                else
                                {
                                    // Landing anywhere other than the board address, on the first
                                    // visit to that address, ends the post with "move Error".
                                    // Like click failures, this raises retryCount.
                                    if (!gchrome.TryCheckAccount.ContainsKey(chromeAddress)) return;
                                    if (gchrome.TryCheckAccount[chromeAddress] < 1)
                                    {
                                        this.retryCount++;
                                        this.linkedUrl = "move Error";
                                        gchrome.webWindow.Dispatcher.Invoke(() =>
                                        {
                                            Module_Main.webBrowserView.SendResult(false);
                                        });
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Same rule as the sign-in handler: errors are shown to the user only while the
                // run is not stopped.
                if (Module_Main.IsWorkStop == false)
                {
                    ViewModels.DispatcherService.Invoke(() =>
                    {
                        Module_Main.ShowMessageBox("", "작업 간 예외상황 감지되었습니다 :: " + ex.ToString());
                    });
                }
            }
            return;
        }
        #endregion
    }
}
