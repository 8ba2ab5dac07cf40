/*
 * Drives one shared embedded Chromium window, Module_Main.webBrowserView, through account login
 * checks, posting, sharing posts to other bands, and post extraction on band.us. Each entry method
 * stores its inputs in fields, loads a URL through gChrome.RunChrome with one of the
 * LoadingStateChanged handlers below, then blocks on ShowDialog and returns whether the dialog
 * ended with true. Each handler reacts to every finished page load by its address, does one
 * scripted step, and reports through SendResult(true or false). The handlers share state through
 * fields: linkedUrl and parsedUrl hold both the target address and a status marker, along with
 * retryCount, isCheckedEnd, errorMsg and the per-address load counters in gchrome.TryCheckAccount.
 * A successful login check saves cookies and recorded request headers on the account;
 * GetBandUserNo and SetBandList use them for direct HTTP calls, and SetCookie puts the cookies
 * back into the browser before posting or extraction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using SnsPro.CefController;
using SnsPro.Helper;
using CefSharp;
using CefSharp.Wpf;
using HtmlAgilityPack;
using Newtonsoft.Json.Linq;
using SnsPro.ViewModels;
using WebBrowser = CefSharp.Wpf.ChromiumWebBrowser;
using MessageBox = System.Windows.Forms.MessageBox;
using Clipboard = System.Windows.Forms.Clipboard;
using SnsPro.Models;
using System.Web;
using System.Diagnostics;

namespace SnsPro.BandWorkers
{
    /// <summary>
    /// One instance carries the state of one run. The handlers read fields that the entry methods
    /// set, so each entry method assigns its fields before it calls RunChrome, because the first
    /// load event can arrive as soon as navigation starts.
    /// </summary>
    public class BackChromeWork
    {
        //백그라운드 작업유저
        public SnsPro.Models.BandWorkAccount mainBackWorkAccount { get; set; } = null;

        //작업할 게시글
        public SnsPro.Models.Post mainBackWorkPost { get; set; } = null;

        /// <summary>
        /// The band whose posts GetBandPostStateChanged extracts. That handler does nothing while
        /// this is null.
        /// </summary>
        public Models.Band getPostBand { get; set; } = null;

        //작업할 밴드목록 
        public List<SnsPro.Models.Band> mainBackWorkBandList { get; set; } = null;

        //웹방문에 사용됨
        public string parsedUrl = string.Empty;

        //현재 방문 URL주소
        public string linkedUrl = string.Empty;

        //UI에 출력할 CBasePostWork
        public BandBackPostWorkViewModel backPostWorkViewModel;

        //작업실패시 해당 에러메시지
        public string errorMsg = string.Empty;

        /// <summary>
        /// When true, the posting handler opens the post settings and clicks #comment_enable before
        /// submitting.
        /// </summary>
        public bool isNotComment = false;

        public bool isAnotherBand = false;

        /// <summary>
        /// Goes up by one on each failure path and is reset to 0 after a successful post or share.
        /// The extraction handler raises it only when no post could be clicked.
        /// </summary>
        public int retryCount = 0;

        /// <summary>
        /// Set on most failure paths and when extraction finishes. The extraction loop exits on
        /// each pass once this is true. No entry method shown resets it.
        /// </summary>
        public bool isCheckedEnd = false;

        /// <summary>
        /// Collects "domain^name^value$" records from VisitorSendCookie across every cookie visit
        /// on this instance. Nothing in this class clears it.
        /// </summary>
        public string customCookies { get; set; } = "";

        /// <summary>
        /// Rebound from Module_Main.webBrowserView.gChrome at the start of every handler call, so
        /// it always refers to the window's current controller.
        /// </summary>
        public GChrome gchrome = null;

        /// <summary>
        /// The view model is kept so that extracted posts can be added to its postList and numbered
        /// from its count.
        /// </summary>
        public BackChromeWork(BandBackPostWorkViewModel backView)
        {
            this.backPostWorkViewModel = backView;
        }

        /// <summary>
        /// 선택한 유저가 벤드에 로그인 허용되는지 검증하는 함수
        /// </summary>
        /// <param name="backWorkAccount"></param>
        /// <returns></returns>
        public bool BackWorkAccountCert(SnsPro.Models.BandWorkAccount backWorkAccount)
        {
            // Runs on the dispatcher thread. It resets the band count and band list, and sets the
            // state to 검증중, which the Facebook branches of CheckAccountStateChanged later test
            // before asking for manual login.
            DispatcherService.Invoke(new Action(() =>
            {
                this.mainBackWorkAccount = backWorkAccount;
                this.mainBackWorkAccount.workAccountBandCount = "0";
                this.mainBackWorkAccount.workAccountBandList.Clear();
                this.mainBackWorkAccount.displayWorkAccountState = "검증중";
            }));

            // Deletes all cookies in the shared global store, so the login page opens without any
            // earlier session. This also removes the session of any account that used this browser
            // before.
            Cef.GetGlobalCookieManager().DeleteCookies();

            string url = "https://auth.band.us/login_page?next_url=https%3A%2F%2Fband.us%2F";
            //웹브라우저를 이동시킴
            Module_Main.webBrowserView.gChrome.RunChrome(Module_Main.webBrowserView.GetBrowser(), url, "CanvasWebBrowser", null, CheckAccountStateChanged);

            // Stays false unless the modal dialog below ends with DialogResult true.
            bool isLogin = false;

            //웹브라우저에서 BackChromeWork에 접근하여 유저검증 결과 반환 받기위해서 비동기처리(Result대기 상태로 둠)
            Module_Main.webBrowserView.Dispatcher.Invoke(new Action(() =>
            {
                // Records the view as the current browser window before it is shown modally.
                Module_Main._webBrowserWindow = Module_Main.webBrowserView;
                Module_Main.webBrowserView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                // ShowDialog blocks this call until the window closes. CheckAccountStateChanged
                // reports through SendResult while the dialog is open. A null or false dialog
                // result becomes a false return.
                bool? dialogResult = Module_Main.webBrowserView.ShowDialog();
                isLogin = (dialogResult == true);
            }));

            return isLogin;
        }

        /// <summary>
        /// Reads the account's user number from the API with the URL and headers that
        /// gchrome._GRequestHandler recorded during the login check, sending the account's cookies.
        /// It needs CheckAccountStateChanged to have reached its band.us branch first. Any failure
        /// returns false: a missing header key, a missing result_data or user_no, malformed JSON,
        /// or a request error.
        /// </summary>
        public bool GetBandUserNo()
        {
            try
            {
                var backWorkAccount = this.mainBackWorkAccount;

                Dictionary<string, string> headers = new Dictionary<string, string>();

                // A key missing from userNoHeader throws KeyNotFoundException here. The general
                // catch below turns that into false.
                headers.Add("User-Agent", backWorkAccount.userNoHeader["User-Agent"]);
                headers.Add("Accept", "application/json, text/javascript, */*; q=0.01");
                headers.Add("akey", backWorkAccount.userNoHeader["akey"]);
                headers.Add("md", backWorkAccount.userNoHeader["md"]);
                
                // The request URL comes from the "Url" entry of the same recorded header
                // dictionary.
                string csrf_link = backWorkAccount.userNoHeader["Url"];


                // Sends a GET with the account's cookie container and decodes the response as
                // UTF-8.
                string workAccountUserResponse = WebController.GET(csrf_link, backWorkAccount.cookies, Encoding.UTF8, null, headers);

                var workAccountGetBandUserNoJObj = JObject.Parse(workAccountUserResponse);

                // Example: {"result_data":{"user_no":123}} stores "123" in userNo. A body without
                // result_data, or with result_data but no user_no, returns false and leaves userNo
                // unchanged.
                if (workAccountGetBandUserNoJObj["result_data"] == null)
                {
                    return false;
                }

                if (workAccountGetBandUserNoJObj["result_data"]["user_no"] == null)
                {
                    return false;
                }

                backWorkAccount.userNo = workAccountGetBandUserNoJObj["result_data"]["user_no"].ToString();

                return true;
            }
            catch (Newtonsoft.Json.JsonReaderException)
            {
                // A body that is not JSON, such as an HTML error page, ends here.
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Posts to the band-list endpoint with the headers recorded during the login check and
        /// builds a new Band for each returned item. It returns that list, or null on any failure.
        /// The account's own workAccountBandList is only cleared here, never filled, so the caller
        /// has to use the return value.
        /// </summary>
        public List<SnsPro.Models.Band> SetBandList()
        {
            try
            {
                var backWorkAccount = this.mainBackWorkAccount;

                //밴드목록 초기화

                if (backWorkAccount.workAccountBandList.Count > 0)
                {
                    // The clear happens before the request. After a failure the account's list
                    // therefore stays empty instead of keeping the previous bands.
                    backWorkAccount.workAccountBandList.Clear();
                }

                Dictionary<string, string> headers = new Dictionary<string, string>();

                // The endpoint address travels inside the headers dictionary under "Url".
                // WebController.Post receives no separate URL argument.
                headers.Add("Url", backWorkAccount.bandListHeader["Url"]);
                headers.Add("User-Agent", backWorkAccount.bandListHeader["User-Agent"]);
                headers.Add("Content-Type", backWorkAccount.bandListHeader["Content-Type"]);
                headers.Add("akey", backWorkAccount.bandListHeader["akey"]);
                headers.Add("md", backWorkAccount.bandListHeader["md"]);

                string body = string.Empty;
                // If the recorded ad_payload already contains additional_fields, it is used as the
                // whole form body. Otherwise it is treated as a bare token and wrapped into a
                // URL-encoded form:
                // additional_fields[]=band_creation_set_day&ad_payload={"ad_token":"<token>","os_type":"pcweb","language":"ko","agent_version":"7.4.0","country":"KR","placement":"main","cover_ad_count":2}.
                if (backWorkAccount.bandListTokenHeader["ad_payload"].Contains("additional_fields")) body = backWorkAccount.bandListTokenHeader["ad_payload"];
                else body = "additional_fields%5B%5D=band_creation_set_day&ad_payload=%7B%22ad_token%22%3A%22" + backWorkAccount.bandListTokenHeader["ad_payload"] + "%22%2C%22os_type%22%3A%22pcweb%22%2C%22language%22%3A%22ko%22%2C%22agent_version%22%3A%227.4.0%22%2C%22country%22%3A%22KR%22%2C%22placement%22%3A%22main%22%2C%22cover_ad_count%22%3A2%7D";

                // headers is passed by ref, so WebController.Post can change the dictionary.
                string bandListResponse = WebController.Post(ref headers, body, backWorkAccount.cookies, null, false);

                var bandListJobj = JObject.Parse(bandListResponse);

                // If result_data.items is missing or is not an array, the as-cast gives null. The
                // foreach then throws, and the method returns null.
                var bandListData = bandListJobj["result_data"]["items"] as JArray;

                var bandList = new List<SnsPro.Models.Band>();

                foreach (var bandListJdata in bandListData)
                {
                    var band = new SnsPro.Models.Band();
                    // Each item's band.band_no, name and member_count are copied as strings. A
                    // missing field throws and makes the whole call return null, not a partial
                    // list.
                    band.no = bandListJdata["band"]["band_no"].ToString();
                    // Group names are HTML-decoded after JSON parsing, so an escaped quote in a
                    // name cannot break the JSON.
                    band.name = HttpUtility.HtmlDecode(bandListJdata["band"]["name"].ToString());
                    band.memberCnt = bandListJdata["band"]["member_count"].ToString();
                    bandList.Add(band);
                }

                // An empty items array gives an empty list, not null.
                return bandList;
            }
            catch (Newtonsoft.Json.JsonReaderException)
            {
                // The response was not JSON.
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 게시글 링크로 이동
        /// </summary>
        /// <param name="linkPath"></param>
        /// <returns></returns>
        public bool GotoPostLink(string linkPath)
        {
            // Loads the link with no load handler. None of this class's handlers reports a result
            // for this navigation, so the return value depends only on how the dialog is closed.
            Module_Main.webBrowserView.gChrome.RunChrome(Module_Main.webBrowserView.GetBrowser(), linkPath, "CanvasWebBrowser", null);

            // True only when the modal dialog ends with DialogResult true.
            bool isPostLink = false;
            Module_Main.webBrowserView.Dispatcher.Invoke(new Action(() =>
            {
                Module_Main._webBrowserWindow = Module_Main.webBrowserView;
                Module_Main.webBrowserView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                bool? dialogResult = Module_Main.webBrowserView.ShowDialog();
                isPostLink = (dialogResult == true);
            }));

            return isPostLink;
        }

        /// <summary>
        /// "유저검증"에서 사용되는 함수
        /// </summary>
        /// <param name="sender"></param>
        public async void CheckAccountStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            try
            {
                // Rebinding here means every branch below works on the controller of the current
                // browser window.
                gchrome = Module_Main.webBrowserView.gChrome;

                //페이지 완전히 로딩될때만 실행
                if (!e.IsLoading)
                {
                    //현재 웹브라우저에서 체크하고있는 주소
                    string chromeAddress = string.Empty;
                    // The address is read on the view's dispatcher because the browser control
                    // belongs to that thread. The value is captured once, so later checks in this
                    // call compare against this snapshot, not against where the browser is at that
                    // moment.
                    Module_Main.webBrowserView.Dispatcher.Invoke(new Action(() =>
                    {
                        chromeAddress = gchrome.container.Address;
                    }));

                    // Blank pages come before a real navigation and are ignored.
                    if (chromeAddress == "about:blank")
                    {
                        return;
                    }
                    else if (this.mainBackWorkAccount != null)
                    {
                        // Waits 5 seconds after the load. If TaskDelay returns true, the handler
                        // stops without further steps. Every later delay in this class follows the
                        // same rule.
                        if (await gchrome.TaskDelay(5000)) return;

                        try
                        {
                            if (gchrome.TaskManager != null)
                            {
                                // Cancels whatever gchrome.TaskManager currently tracks. Any error
                                // from the cancel is ignored.
                                gchrome.TaskManager.Cancel();
                            }
                        }
                        catch
                        {
                        }

                        // The page source is read synchronously on the dispatcher. It is fetched
                        // only while the container still exists and is not disposed; otherwise the
                        // handler stops.
                        string source = string.Empty;
                        if (gchrome.container != null && !gchrome.container.IsDisposed)
                            DispatcherService.Invoke(new Action(() => source = gchrome.container.GetSourceAsync().Result));
                        else { return; }

                        //dic에 주소 할당 여부 및 저장
                        if (gchrome.TryCheckAccount.Keys.Contains(chromeAddress))
                        {
                            // The first finished load of an address stores 0, and each later load
                            // of exactly the same address adds 1. The branches that check "< 1"
                            // therefore type credentials only on the first load of that URL, and a
                            // reload with the same query string is left alone.
                            gchrome.TryCheckAccount[chromeAddress]++;
                        }
                        else
                        {
                            gchrome.TryCheckAccount.Add(chromeAddress, 0);
                        }

                        //예외받는 주소
                        if (chromeAddress.StartsWith("https://auth.band.us/b/validation/recaptcha?"))
                        {
                            // The regex looks for an iframe whose title starts with recaptcha and
                            // contains challenge, with only non-word characters between the tag
                            // name and the title attribute. If it matches, the user is asked to
                            // solve the captcha; otherwise the handler waits 20 seconds before
                            // checking further.
                            if(Regex.IsMatch(source, @"(?isx)<iframe[^\w]*?title=""recaptcha[^\w]*?challenge""")){
                                MessageBox.Show("캡처해제를 수동으로 진행 해주세요.");                                
                            }
                            else
                            {
                                if (await gchrome.TaskDelay(20000)) return;
                                // chromeAddress still holds the recaptcha address captured at the
                                // start, so this StartsWith test compares against that snapshot.
                                if (chromeAddress.StartsWith("https://auth.band.us/continue_phone_login?"))
                                    MessageBox.Show("로그인을 수동으로 진행하거나 작업정지를 클릭하여 주세요.");
                            }
                        }
                        else if (chromeAddress.Contains("https://auth.band.us/login_page?"))
                        {
                            // Finds the first frame whose URL contains auth.band.us. In this
                            // branch the id is used only as a guard: if no such frame exists,
                            // nothing is clicked.
                            long iframe_id = -1;
                            List<long> frame_id_list = gchrome.container.GetBrowser().GetFrameIdentifiers();

                            foreach (long tem_id in frame_id_list)
                            {
                                if (gchrome.container.GetBrowser().GetFrame(tem_id).Url?.Contains("https://auth.band.us") ?? false)
                                {
                                    iframe_id = tem_id;
                                    break;
                                }
                            }

                            if (iframe_id == -1) return;

                            //'유지하기 date-btn
                            gchrome.ClickWebElement("#keep_me_logged_in");                            

                            // After the keep-me-logged-in box is clicked, two separate one-second
                            // waits follow, and each can end the handler.
                            if (await gchrome.TaskDelay(1000))
                            {
                                Debug.WriteLine("await this.TaskDelay(1000) return");
                                return;
                            }


                            if (await gchrome.TaskDelay(1000))
                            {
                                Debug.WriteLine("await this.TaskDelay(1000) return");
                                return;
                            }

                            // The account's login type picks the button that is clicked: 휴대폰 picks
                            // phone, 이메일 picks email, 네이버 and 페북 pick those providers, and any
                            // other value, including null, picks the Apple button. The click
                            // starts the next navigation, which the next call of this handler
                            // takes over.
                            if (mainBackWorkAccount.workAccountLoginType == "휴대폰")
                            {
                                gchrome.ClickWebElement("#phone_login_a");
                            }
                            else if (mainBackWorkAccount.workAccountLoginType == "이메일")
                            {
                                gchrome.ClickWebElement("#email_login_a");
                            }
                            else if (mainBackWorkAccount.workAccountLoginType == "네이버")
                            {
                                gchrome.ClickWebElement(".uBtn.-icoType.-naver.externalLogin");
                                
                            }
                            else if (mainBackWorkAccount.workAccountLoginType == "페북")
                            {
                                gchrome.ClickWebElement(".uBtn.-icoType.-facebook.externalLogin");
                                
                            }
                            else
                            {
                                gchrome.ClickWebElement(".uBtn.-icoType.-apple.externalLogin");                                
                            }
                        }
                        else if (chromeAddress.Contains("https://auth.band.us/phone_login?"))
                        {
                            // On the phone login page, the first auth.band.us frame is located and
                            // the account id is typed into #input_local_phone_number inside that
                            // frame.
                            long iframe_id = -1;
                            List<long> frame_id_list = gchrome.container.GetBrowser().GetFrameIdentifiers();

                            foreach (long tem_id in frame_id_list)
                            {
                                if (gchrome.container.GetBrowser().GetFrame(tem_id).Url?.Contains("https://auth.band.us") ?? false)
                                {
                                    iframe_id = tem_id;
                                    break;
                                }
                            }

                            if (iframe_id == -1) return;

                            // SetClipBoradData returns only after its STA thread ends, so the
                            // clipboard is filled before the "붙" key command is sent. If setting
                            // the clipboard fails, that command sends whatever the clipboard
                            // already held.
                            SetClipBoradData(mainBackWorkAccount.workAccountId);

                            //아이디 입력
                            gchrome.ClickWebElementScript("#input_local_phone_number", iframe_id);
                            gchrome.KeyPressWebElement("붙");
                            if (await gchrome.TaskDelay(1000)) return;

                        }
                        else if (chromeAddress.Contains("https://auth.band.us/continue_phone_login?"))
                        {
                            //아이디 입력 여부
                            if (!gchrome.TryCheckAccount.ContainsKey(chromeAddress)) return;
                            // The password is entered only on the first load of this exact address
                            // (counter 0), so reloads with the same URL do not submit again.
                            if (gchrome.TryCheckAccount[chromeAddress] < 1)
                            {
                                //continue_phone_login일때 iframe 아이디 가져옴
                                long iframe_id = -1;
                                // Finds the first frame whose URL contains auth.band.us. If none
                                // exists, nothing is typed.
                                List<long> frame_id_list = gchrome.container.GetBrowser().GetFrameIdentifiers();

                                foreach (long tem_id in frame_id_list)
                                {
                                    if (gchrome.container.GetBrowser().GetFrame(tem_id).Url?.Contains("https://auth.band.us") ?? false)
                                    {
                                        iframe_id = tem_id;
                                        break;
                                    }
                                }
                                if (iframe_id == -1) return;

                                // The password goes through the clipboard in the same way as the
                                // id.
                                SetClipBoradData(mainBackWorkAccount.workAccountPwd);

                                //비밀번호 입력
                                gchrome.ClickWebElementScript("#pw");
                                gchrome.KeyPressWebElement("붙");
                                if (await gchrome.TaskDelay(1000)) return;

                                //로그인 버튼 클릭
                                gchrome.ClickWebElementScript(".uBtn.-tcType.-confirm");

                                // Waits 20 seconds after the login click. The message then depends
                                // on the captured address, not on a new reading.
                                if (await gchrome.TaskDelay(20000)) return;
                                if (chromeAddress.StartsWith("https://auth.band.us/continue_phone_login?"))
                                    MessageBox.Show("로그인을 수동으로 진행하거나 작업정지를 클릭하여 주세요.");
                            }
                        }
                        else if (chromeAddress.Contains("https://auth.band.us/b/validation/phone_number?"))
                        {
                            // The state switches to 수동검증 on the first visit, so later loads of
                            // this page skip the instruction message. The captcha check below
                            // still runs on every load.
                            if (!mainBackWorkAccount.displayWorkAccountState.Equals("수동검증"))
                            {
                                mainBackWorkAccount.displayWorkAccountState = "수동검증";

                                MessageBox.Show("인증번호 입력 및 로그인을 수동으로 진행해 주세요.");
                            }

                            // Same recaptcha test as the validation page above, run against the
                            // source read at the start of this call.
                            if (Regex.IsMatch(source, @"(?isx)<iframe[^\w]*?title=""recaptcha[^\w]*?challenge"""))
                            {
                                MessageBox.Show("캡처해제를 수동으로 진행 해주세요.");
                            }
                            else
                            {
                                if (await gchrome.TaskDelay(20000)) return;
                                if (chromeAddress.StartsWith("https://auth.band.us/b/validation/phone_number?"))
                                    MessageBox.Show("로그인을 수동으로 진행하거나 작업정지를 클릭하여 주세요.");
                            }
                        }
                        else if (chromeAddress.Contains("https://auth.band.us/email_login?"))
                        {
                            // The email address is pasted into #input_email. Only the confirm
                            // click targets the auth frame found here; the click on the input
                            // passes no frame id.
                            long iframe_id = -1;
                            List<long> frame_id_list = gchrome.container.GetBrowser().GetFrameIdentifiers();

                            foreach (long tem_id in frame_id_list)
                            {
                                if (gchrome.container.GetBrowser().GetFrame(tem_id).Url?.Contains("https://auth.band.us") ?? false)
                                {
                                    iframe_id = tem_id;
                                    break;
                                }
                            }

                            if (iframe_id == -1) return;

                            // The account id is also used as the email here.
                            SetClipBoradData(mainBackWorkAccount.workAccountId);

                            //이메일 입력
                            gchrome.ClickWebElementScript("#input_email");
                            gchrome.KeyPressWebElement("붙");
                            if (await gchrome.TaskDelay(1000)) return;
                            
                            gchrome.ClickWebElementScript(".uBtn.-tcType.-confirm", iframe_id);

                            // The 20-second wait gives the email step time to move on before the
                            // manual-login message is considered.
                            if (await gchrome.TaskDelay(20000)) return;
                            if (chromeAddress.StartsWith("https://auth.band.us/email_login?"))
                                MessageBox.Show("로그인을 수동으로 진행하거나 작업정지를 클릭하여 주세요.");
                        }
                        else if (chromeAddress.Contains("https://auth.band.us/continue_email_login"))
                        {
                            // Second step of email login: paste the password into #pw, then click
                            // confirm in the auth frame.
                            long iframe_id = -1;
                            List<long> frame_id_list = gchrome.container.GetBrowser().GetFrameIdentifiers();

                            foreach (long tem_id in frame_id_list)
                            {
                                if (gchrome.container.GetBrowser().GetFrame(tem_id).Url?.Contains("https://auth.band.us") ?? false)
                                {
                                    iframe_id = tem_id;
                                    break;
                                }
                            }

                            if (iframe_id == -1) return;

                            // Unlike the phone password step, this branch has no first-load
                            // counter check, so every finished load of this address pastes and
                            // submits again.
                            SetClipBoradData(mainBackWorkAccount.workAccountPwd);

                            //비밀번호 입력
                            gchrome.ClickWebElementScript("#pw");
                            gchrome.KeyPressWebElement("붙");
                            if (await gchrome.TaskDelay(1000)) return;

                            gchrome.ClickWebElementScript(".uBtn.-tcType.-confirm", iframe_id);

                            // The source was read before the password was submitted, so this
                            // captcha test reflects the page as it was at load time.
                            if (Regex.IsMatch(source, @"(?isx)<iframe[^\w]*?title=""recaptcha[^\w]*?challenge"""))
                            {
                                MessageBox.Show("캡처해제를 수동으로 진행 해주세요.");
                            }
                            else
                            {
                                if (await gchrome.TaskDelay(20000)) return;
                                if (chromeAddress.StartsWith("https://auth.band.us/continue_email_login"))
                                    MessageBox.Show("로그인을 수동으로 진행하거나 작업정지를 클릭하여 주세요.");
                            }
                        }
                        else if (chromeAddress.Contains("https://nid.naver.com/oauth2.0/authorize?"))
                        {
                            //아이디 입력 여부
                            if (!gchrome.TryCheckAccount.ContainsKey(chromeAddress)) return;
                            // Naver login runs once per authorize URL. It looks for a frame whose
                            // own URL is the authorize page, fills id and password, ticks
                            // keep-login and clicks login.
                            if (gchrome.TryCheckAccount[chromeAddress] < 1)
                            {
                                long iframe_id = -1;
                                List<long> frame_id_list = gchrome.container.GetBrowser().GetFrameIdentifiers();

                                foreach (long tem_id in frame_id_list)
                                {
                                    if (gchrome.container.GetBrowser().GetFrame(tem_id).Url?.Contains("https://nid.naver.com/oauth2.0/authorize?") ?? false)
                                    {
                                        iframe_id = tem_id;
                                        break;
                                    }
                                }

                                if (iframe_id == -1) return;

                                SetClipBoradData(mainBackWorkAccount.workAccountId);

                                //아이디 입력
                                gchrome.ClickWebElementScript("#id",iframe_id);
                                gchrome.KeyPressWebElement("붙");
                                // After the id is pasted, the "탭" key command is sent. The
                                // password step then clicks #pw in the same frame on its own.
                                gchrome.KeyPressWebElement("탭");
                                if (await gchrome.TaskDelay(1000)) return;

                                SetClipBoradData(mainBackWorkAccount.workAccountPwd);

                                //비밀번호 입력
                                gchrome.ClickWebElementScript("#pw", iframe_id);
                                gchrome.KeyPressWebElement("붙");
                                if (await gchrome.TaskDelay(1000)) return;

                                // The fallback selector is tried only if ClickWebElement throws. A
                                // false return from the first click does not trigger it.
                                try
                                {
                                    gchrome.ClickWebElement("#keep");
                                }
                                catch
                                {
                                    gchrome.ClickWebElement("#label_login_chk");
                                }

                                if (await gchrome.TaskDelay(1000)) return;

                                //로그인 버튼 클릭
                                try
                                {
                                    // Same rule: .btn_global is clicked only when the .btn_login
                                    // click throws.
                                    gchrome.ClickWebElement(".btn_login");
                                }
                                catch
                                {
                                    gchrome.ClickWebElement(".btn_global");
                                }
                                // Waits 20 seconds after the login click before the manual-login
                                // message is considered.
                                if (await gchrome.TaskDelay(20000)) return;
                                if (chromeAddress.StartsWith("https://nid.naver.com/oauth2.0/authorize?"))
                                    MessageBox.Show("로그인을 수동으로 진행하거나 작업정지를 클릭하여 주세요.");
                            }
                        }
                        else if (chromeAddress.Contains("contactInfo") || chromeAddress.Contains("deviceConfirm"))
                        {
                            //주소 로드
                            gchrome.container.Load("https://band.us/");
                        }
                        else if (chromeAddress.StartsWith("https://nid.naver.com/login/ext/deviceConfirm.nhn?"))
                        {
                            //new.dontsave
                            if (!gchrome.ClickWebElement("new.dontsave"))
                            {
                                // Shown when ClickWebElement reports false for the new.dontsave
                                // selector.
                                MessageBox.Show("로그인을 수동으로 진행해주신다음 확인을 눌러주세요.");                           
                            }
                        }
                        else if (chromeAddress.StartsWith("https://www.facebook.com/login.php?skip_api_login"))
                        {
                            //아이디 입력 여부
                            if (!gchrome.TryCheckAccount.ContainsKey(chromeAddress)) return;
                            // Facebook login runs once per login.php address. It pastes the email
                            // into #email, then the password into whichever field the "탭" command
                            // moved to, ticks #offline_access and clicks #loginbutton.
                            if (gchrome.TryCheckAccount[chromeAddress] < 1)
                            {
                                long iframe_id = -1;
                                List<long> frame_id_list = gchrome.container.GetBrowser().GetFrameIdentifiers();

                                foreach (long tem_id in frame_id_list)
                                {
                                    if (gchrome.container.GetBrowser().GetFrame(tem_id).Url?.Contains("https://www.facebook.com") ?? false)
                                    {
                                        iframe_id = tem_id;
                                        break;
                                    }
                                }

                                if (iframe_id == -1) return;

                                SetClipBoradData(mainBackWorkAccount.workAccountId);

                                //아이디 입력
                                gchrome.ClickWebElementScript("#email", iframe_id);
                                gchrome.KeyPressWebElement("붙");
                                if (await gchrome.TaskDelay(1000)) return;
                                // Only the email field is clicked. The password paste that follows
                                // depends on the "탭" key command having moved the focus.
                                gchrome.KeyPressWebElement("탭");

                                SetClipBoradData(mainBackWorkAccount.workAccountPwd);

                                //비밀번호 입력
                                gchrome.KeyPressWebElement("붙");
                                if (await gchrome.TaskDelay(1000)) return;

                                //문자 메세지 로그인 유지 체크박스
                                gchrome.ClickWebElementScript("#offline_access");
                                if (await gchrome.TaskDelay(1000)) return;

                                //로그인 버튼 클릭
                                gchrome.ClickWebElementScript("#loginbutton");
                                if (await gchrome.TaskDelay(20000)) return;
                                // The manual-login request is shown only while the state is still
                                // 검증중. Switching to 수동검증 keeps the same request from appearing
                                // again on later loads.
                                if (chromeAddress.StartsWith("https://www.facebook.com/login.php?skip_api_login") && mainBackWorkAccount.displayWorkAccountState.Equals("검증중"))
                                {
                                    mainBackWorkAccount.displayWorkAccountState = "수동검증";
                                    MessageBox.Show("로그인을 수동으로 진행하거나 작업정지를 클릭하여 주세요.");
                                    return;
                                }
                            }
                        }
                        else if (chromeAddress.StartsWith("https://www.facebook.com/login/device-based/regular/login/") && mainBackWorkAccount.workAccountLoginType.Equals("페북") && mainBackWorkAccount.displayWorkAccountState.Equals("검증중"))
                        {
                            // Applies only when the account's login type is 페북 and the state is
                            // still 검증중. Otherwise this address falls through to the final else
                            // and reloads the login page.
                            mainBackWorkAccount.displayWorkAccountState = "수동검증";
                            MessageBox.Show("로그인을 수동으로 진행하거나 작업정지를 클릭하여 주세요.");
                            return;
                        }
                        else if (chromeAddress.StartsWith("https://appleid.apple.com/auth/authorize?"))
                        {
                            //아이디 입력 여부
                            if (!gchrome.TryCheckAccount.ContainsKey(chromeAddress)) return;
                            // Apple login runs once per authorize URL. It removes three navigation
                            // elements, then submits the id and the password, each followed by the
                            // "엔" key command.
                            if (gchrome.TryCheckAccount[chromeAddress] < 1)
                            {
                                //체크인 화면 js 로드 제거'#ac-globalnav'
                                gchrome.RemoveWebElement("#ac-globalnav");
                                if (await gchrome.TaskDelay(100)) return;

                                //'#ac-localnav'
                                gchrome.RemoveWebElement("#ac-localnav");
                                if (await gchrome.TaskDelay(100)) return;

                                //'.ac-gn-blur'
                                gchrome.RemoveWebElement(".ac-gn-blur");
                                if (await gchrome.TaskDelay(100)) return;
                                //-----------------
                                SetClipBoradData(mainBackWorkAccount.workAccountId);

                                //아이디 입력
                                gchrome.ClickWebElementScript("#account_name_text_field");
                                gchrome.KeyPressWebElement("붙");
                                if (await gchrome.TaskDelay(1000)) return;
                                gchrome.KeyPressWebElement("엔");
                                // Waits 3 seconds after the id is submitted before the password
                                // field is clicked.
                                if (await gchrome.TaskDelay(3000)) return;


                                SetClipBoradData(mainBackWorkAccount.workAccountPwd);

                                //비밀번호 입력
                                gchrome.ClickWebElementScript("#password_text_field");
                                gchrome.KeyPressWebElement("붙");
                                if (await gchrome.TaskDelay(1000)) return;
                                gchrome.KeyPressWebElement("엔");

                                // Waits 20 seconds after the password is submitted before the
                                // manual-login message is considered.
                                if (await gchrome.TaskDelay(20000)) return;
                                if (chromeAddress.StartsWith("https://appleid.apple.com/auth/authorize?"))
                                {
                                    MessageBox.Show("로그인을 수동으로 진행하거나 작업정지를 클릭하여 주세요.");
                                    return;
                                }
                            }
                        }
                        else if (chromeAddress.StartsWith("https://band.us/"))
                        {
                            // Reaching any band.us address counts as a successful login. It marks
                            // the account verified, copies the browser's cookies and the recorded
                            // request headers onto it, and reports success.
                            mainBackWorkAccount.isCert = true;

                            var cookieManager = Cef.GetGlobalCookieManager();

                            var visitor = new CookieVisitor();

                            // Each cookie the visitor raises passes through VisitorSendCookie,
                            // which adds it to the account's cookie container and to its
                            // serialized customCookie string.
                            visitor.SendCookie += VisitorSendCookie;

                            // VisitAllCookies delivers cookies through the visitor's callbacks.
                            // The 3-second wait follows before the headers are read.
                            cookieManager.VisitAllCookies(visitor);

                            if (await gchrome.TaskDelay(3000)) return;

                            // These dictionaries are the ones GetBandUserNo and SetBandList index
                            // by key, such as "Url", "User-Agent", "akey", "md" and "ad_payload".
                            // Whatever the request handler has recorded at this moment is what
                            // those later calls receive.
                            mainBackWorkAccount.bandListHeader = gchrome._GRequestHandler.GetBandListHeader;
                            mainBackWorkAccount.bandListTokenHeader = gchrome._GRequestHandler.GetBandListTokenHeader;
                            mainBackWorkAccount.userNoHeader = gchrome._GRequestHandler.GetUserNoHeader;

                            if (await gchrome.TaskDelay(5000)) return;
                            gchrome.webWindow.Dispatcher.Invoke(new Action(() =>
                            {
                                // Reports success to the browser window. BackWorkAccountCert
                                // returns true only if its ShowDialog ends with true.
                                Module_Main.webBrowserView.SendResult(true, false);
                            }));
                        }
                        else if (chromeAddress.StartsWith("https://nid.naver.com/nidlogin.login"))
                        {
                            // The Naver login form page is handed over to the user for the
                            // captcha.
                            MessageBox.Show("캡처해제를 수동으로 진행 해주세요.");
                        }
                        else
                        {
                            // Any address not matched above restarts the flow at the band login
                            // page. band.us addresses never reach this line because their branch
                            // comes first.
                            gchrome.container.Load("https://auth.band.us/login_page?next_url=https%3A%2F%2Fband.us%2F");
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Exceptions are shown only while no stop is requested, so failures caused by
                // stopping the work stay silent.
                if (!Module_Main.IsWorkStop)
                {
                    DispatcherService.Invoke(new Action(() =>
                    {
                        Module_Main.ShowMessageBox("", "작업 간 예외상황 감지되었습니다 :: " + ex.ToString());
                    }));
                }
            }
        }

        /// <summary>
        /// Receives one browser cookie and stores it in two forms. The cookie is added to the
        /// account's container for both band.us and api.band.us, whatever its own domain. It is
        /// also appended as "domain^name^value$" with the leading dot trimmed, which SetCookie
        /// parses later. For example, domain ".band.us", name "a" and value "b" add "band.us^a^b$".
        /// </summary>
        public void VisitorSendCookie(Cookie obj)
        {
            try
            {
                // System.Net.Cookie rejects some characters in names and values by throwing. Such
                // a cookie is dropped silently, and no serialized record is appended for it
                // either.
                var customCookie = new System.Net.Cookie(obj.Name, obj.Value);
                var uri = new Uri("https://band.us/");
                this.mainBackWorkAccount.cookies.Add(uri, customCookie);

                uri = new Uri("https://api.band.us/");
                this.mainBackWorkAccount.cookies.Add(uri, customCookie);

                // The record is appended to both strings, so checking the same account again adds
                // duplicate records instead of replacing the old ones.
                this.customCookies += $"{obj.Domain.TrimStart(new char[] { '.' })}^{obj.Name}^{obj.Value}$";
                mainBackWorkAccount.customCookie += $"{obj.Domain.TrimStart(new char[] { '.' })}^{obj.Name}^{obj.Value}$";
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// 일반게시글 작성
        /// "작업유저","게시글" 선택해서 BackChromeWork에 전달한 후 호출됨
        /// </summary>
        /// <returns></returns>
        public bool PostBackWork(SnsPro.Models.BandWorkAccount workAccount, SnsPro.Models.Post workPost)
        {
            //워커와 작업할 게시글에 대한 정보 설정
            DispatcherService.Invoke(new Action(() =>
            {
                // Both fields are set on the dispatcher thread before navigation, so
                // PostBackWorkStateChanged sees them on its first load.
                this.mainBackWorkAccount = workAccount;
                this.mainBackWorkPost = workPost;
            }));


            //쿠키 셋팅
            SetCookie();

            //작업할 밴드 이동
            linkedUrl = "https://band.us/band/" + workAccount.workAccountBand.no;

            // linkedUrl has just been set to the band page. The handler treats an address exactly
            // equal to it as the page to write on. isCheckedEnd and retryCount are not reset here,
            // so their values carry over from earlier runs on this instance.
            Module_Main.webBrowserView.gChrome.RunChrome(Module_Main.webBrowserView.GetBrowser(), linkedUrl, "CanvasWebBrowser", null, PostBackWorkStateChanged);

            // True only when PostBackWorkStateChanged ends the dialog with a true result.
            bool isBackWork = false;

            //웹브라우저에서 BackChromeWork에 접근하여 유저검증 결과 반환 받기위해서 비동기처리(Result대기 상태로 둠)
            Module_Main.webBrowserView.Dispatcher.Invoke(new Action(() =>
            {
                Module_Main._webBrowserWindow = Module_Main.webBrowserView;
                Module_Main.webBrowserView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                // Blocks until the browser window closes. A null or false dialog result becomes a
                // false return.
                bool? dialogResult = Module_Main.webBrowserView.ShowDialog();
                isBackWork = (dialogResult == true);
            }));

            // The caller can read linkedUrl, retryCount and errorMsg afterwards to find out what
            // happened.
            return isBackWork;
        }

        /// <summary>
        /// Shares an existing post to other bands. It loads the post's own address, which
        /// GetBandPostStateChanged stores in postLinkPath, and AnotherWorkStateChanged acts only
        /// when the finished address equals it exactly. SetCookie is not called here, so the
        /// browser's current cookies are used.
        /// </summary>
        public bool PostAnotherBandWork(SnsPro.Models.BandWorkAccount workAccount, SnsPro.Models.Post workPost, List<SnsPro.Models.Band> workBandList)
        {
            //워커와 작업할 게시글,밴드에 대한 정보 설정
            DispatcherService.Invoke(new Action(() =>
            {
                this.mainBackWorkAccount = workAccount;
                this.mainBackWorkPost = workPost;
                // The band list must hold at least one band, or AnotherWorkStateChanged ignores
                // every load and the dialog waits for some other close.
                this.mainBackWorkBandList = workBandList;
            }));

            // Cleared so that a message from an earlier share cannot be reported for this one.
            errorMsg = string.Empty;

            // An empty postLinkPath leaves linkedUrl as "", which the handler treats as nothing to
            // do.
            linkedUrl = workPost.postLinkPath;
            Module_Main.webBrowserView.gChrome.RunChrome(Module_Main.webBrowserView.GetBrowser(), linkedUrl, "CanvasWebBrowser", null, AnotherWorkStateChanged);

            bool isAnotherWork = false;

            //웹브라우저에서 BackChromeWork에 접근하여 유저검증 결과 반환 받기위해서 비동기처리(Result대기 상태로 둠)
            Module_Main.webBrowserView.Dispatcher.Invoke(new Action(() =>
            {
                Module_Main._webBrowserWindow = Module_Main.webBrowserView;
                Module_Main.webBrowserView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                bool? dialogResult = Module_Main.webBrowserView.ShowDialog();
                // True only when AnotherWorkStateChanged reports success.
                isAnotherWork = (dialogResult == true);
            }));

            return isAnotherWork;
        }        

        /// <summary>
        /// The Windows Forms clipboard works only from an STA thread, so the text is set on a new
        /// STA thread and the caller waits for it with Join. Any failure is swallowed, which leaves
        /// the clipboard with its previous content.
        /// </summary>
        public void SetClipBoradData(string clipText)
        {            
            try
            {
                Thread T = new Thread(new ThreadStart(() =>
                {
                    try
                    {
                        Clipboard.SetText(clipText);
                    }
                    catch
                    {

                    }
                }));
                // The apartment state has to be set before Start; it cannot be changed after the
                // thread runs.
                T.SetApartmentState(ApartmentState.STA);
                T.Start();
                T.Join();
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// Handles each finished load during PostBackWork. On the band page it opens the write box
        /// and enters the post as text pieces interleaved with image uploads, optionally turns
        /// comments off, submits, and reports the outcome through SendResult. linkedUrl moves to
        /// "1" on success and to "-1" or an error text on failure.
        /// </summary>
        public async void PostBackWorkStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            try
            {
                gchrome = Module_Main.webBrowserView.gChrome;

                //페이지 완전히 로딩될때만 실행
                if (!e.IsLoading)
                {
                    //현재 웹브라우저에서 체크하고있는 주소
                    string chromeAddress = string.Empty;
                    // Reads the current address on the view's dispatcher, once per load event.
                    Module_Main.webBrowserView.Dispatcher.Invoke(new Action(() =>
                    {
                        chromeAddress = gchrome.container.Address;
                    }));

                    // Each finished load appends its address as a line to text.txt, a path
                    // relative to the process working directory.
                    StreamWriter writer = File.AppendText("text.txt");
                    writer.WriteLine(chromeAddress);
                    writer.Close();

                    if (chromeAddress == "about:blank")
                    {
                        return;
                    }
                    else if (this.mainBackWorkAccount != null)
                    {
                        // Waits 5 seconds after the load; if the delay is cancelled, the handler
                        // stops.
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

                        // The source is read here only to keep this handler's steps the same as
                        // the others; the branches below query the page through gchrome instead.
                        string source = string.Empty;
                        if (gchrome.container != null && !gchrome.container.IsDisposed)
                            DispatcherService.Invoke(new Action(() => source = gchrome.container.GetSourceAsync().Result));
                        else { return; }

                        //dic에 주소 할당 여부 및 저장
                        if (gchrome.TryCheckAccount.Keys.Contains(chromeAddress))
                        {
                            // Same per-address load counter as in CheckAccountStateChanged. The
                            // redirect check below uses it.
                            gchrome.TryCheckAccount[chromeAddress]++;
                        }
                        else
                        {
                            gchrome.TryCheckAccount.Add(chromeAddress, 0);
                        }

                        //작업해야할 링크주소에 있을 시
                        //게시글을 순차적으로 작성
                        if (linkedUrl != "" && linkedUrl != "1" && linkedUrl != "-1")
                        {
                            //작업할 주소일때
                            if (chromeAddress == this.linkedUrl)
                            {
                                //주소 입력 여부
                                if (!gchrome.TryCheckAccount.ContainsKey(chromeAddress)) return;

                                // The write card's presence tells whether this band page allows
                                // writing. If it is missing, linkedUrl becomes "write Error" and
                                // failure is reported.
                                if (gchrome.CheckWebElement(".cPostWrite.gContentCardShadow"))
                                {
                                    gchrome.RemoveWebElement("#lnb");
                                    if (await gchrome.TaskDelay(100)) return;

                                    gchrome.RemoveWebElement("#header");
                                    if (await gchrome.TaskDelay(100)) return;

                                    // Assigned in every pass of the loop below. The loop repeats
                                    // the whole write (open editor, paste content, upload images,
                                    // set comments, find frame) for as long as a disabled submit
                                    // button can be clicked, which means each retry re-enters the
                                    // content into the editor.
                                    long iframe_id;
                                    //등록 버튼이 비활성 상태이면 글쓰기부터 다시 진행
                                    do
                                    {
                                        // If the write card cannot be opened, the run ends with
                                        // isCheckedEnd set, linkedUrl "-1" and one more retry
                                        // counted.
                                        if (!gchrome.ClickWebElement(".cPostWrite.gContentCardShadow"))
                                        {
                                            this.isCheckedEnd = true;
                                            this.linkedUrl = "-1";
                                            retryCount = retryCount + 1;
                                            gchrome.webWindow.Dispatcher.Invoke(new Action(() =>
                                            {
                                                Module_Main.webBrowserView.SendResult(false);
                                            }));
                                            return;
                                        }
                                        Post write_post = mainBackWorkPost;
                                        string[] post_image_arr = Regex.Matches(write_post.postContent, @"(?isx){([^}]*?)}").Cast<Match>().Select(item => item.Groups[1].ToString().Trim()).ToArray();
                                        string post_content = Regex.Replace(write_post.postContent, @"(?isx){[^}]*?}", @"{}");
                                        // StringExtension.strSplit splits on the "{}"
                                        // placeholders, so the text pieces sit between the image
                                        // slots.
                                        string[] post_content_arr = StringExtension.strSplit(post_content, @"{}");

                                        // Piece i is pasted first, then image i, if one exists, is
                                        // uploaded. This keeps text and images in their original
                                        // order.
                                        int post_image_index = 0;
                                        for (int i = 0; i < post_content_arr.Length; i++)
                                        {
                                            string content = post_content_arr[i];
                                            // Pieces that are empty or only whitespace are not
                                            // pasted, but they still take their image turn.
                                            if (content.Trim().Length > 0)
                                            {
                                                SetClipBoradData(content.Trim());
                                                if (await gchrome.TaskDelay(1000)) return;
                                                gchrome.KeyPressWebElement("붙");
                                                if (await gchrome.TaskDelay(1000)) return;
                                                gchrome.KeyPressWebElement("하");
                                                if (await gchrome.TaskDelay(1000)) return;
                                                gchrome.KeyPressWebElement("하");
                                                if (await gchrome.TaskDelay(5000)) return;
                                            }

                                            // Once the images run out, the remaining pieces are
                                            // pasted without uploads.
                                            if (post_image_arr.Length > 0 && post_image_index < post_image_arr.Length)
                                            {
                                                // The ■LinkPath:: marker that extraction appends is
                                                // skipped without any upload. post_image_index is
                                                // not advanced on this path.
                                                if (post_image_arr[post_image_index].Contains("■LinkPath::"))
                                                {
                                                    continue;
                                                }
                                                // A plain name is looked up in postImageFolderPath.
                                                // When that folder is empty, or the token is a
                                                // coresos-phinf.pstatic.net address, the token is
                                                // downloaded to TempImg.jpg in the startup folder
                                                // instead. image_path switches to that file only if
                                                // DownImage reports success.
                                                string image_path = write_post.postImageFolderPath + "\\" + post_image_arr[post_image_index];
                                                if (write_post.postImageFolderPath.Equals(string.Empty) || post_image_arr[post_image_index].StartsWith("https://coresos-phinf.pstatic.net"))
                                                {
                                                    string TempPath = System.Windows.Forms.Application.StartupPath + "\\TempImg.jpg";
                                                    // The previous temporary image is removed before
                                                    // each download.
                                                    if (File.Exists(TempPath))
                                                        File.Delete(TempPath);

                                                    if (WebController.DownImage(new Dictionary<string, string>
                                                    {
                                                        { "Url", post_image_arr[post_image_index] },
                                                        { "File", TempPath }
                                                    }, null))
                                                        image_path = TempPath;
                                                }

                                                // A missing file skips the upload quietly. The
                                                // 5-second wait and the index increment below still
                                                // happen.
                                                if (File.Exists(image_path))
                                                {
                                                    // A dialog handler built from the path is installed
                                                    // before the upload label is clicked, so the file
                                                    // dialog that click opens is handled by it.
                                                    gchrome.container.DialogHandler = new CefController.DialogHandler(image_path);
                                                    if (await gchrome.TaskDelay(2000)) return;


                                                    // Failing to click the upload label ends the run
                                                    // with linkedUrl "-1" and one more retry counted.
                                                    if (!gchrome.ClickWebElement("div.cPostWrite div.buttonArea._bottomToolbar ul li label"))
                                                    {
                                                        this.linkedUrl = "-1";
                                                        retryCount = retryCount + 1;
                                                        gchrome.webWindow.Dispatcher.Invoke(new Action(() =>
                                                        {
                                                            Module_Main.webBrowserView.SendResult(false);
                                                        }));
                                                        return;
                                                    }
                                                    // Waits 10 seconds after the upload starts before
                                                    // the footer confirm button is clicked.
                                                    if (await gchrome.TaskDelay(10000)) return;
                                                    gchrome.ClickWebElement("footer button.uButton.-confirm");
                                                    if (await gchrome.TaskDelay(5000)) return;
                                                    gchrome.KeyPressWebElement("하");
                                                    if (await gchrome.TaskDelay(100)) return;
                                                    gchrome.KeyPressWebElement("하");
                                                    if (await gchrome.TaskDelay(100)) return;
                                                }


                                                // Waits 5 seconds after each image slot, whether or
                                                // not a file was uploaded.
                                                if (await gchrome.TaskDelay(5000)) return;

                                                post_image_index++;
                                            }
                                        }

                                        // Comments are turned off through the settings area before
                                        // the post is submitted.
                                        if (isNotComment)
                                        {
                                            gchrome.ClickWebElement(".settingArea");
                                            if (await gchrome.TaskDelay(1000)) return;

                                            gchrome.ClickWebElement("#comment_enable");
                                            if (await gchrome.TaskDelay(1000)) return;

                                            gchrome.ClickWebElement("footer button.uButton.-confirm");
                                        }

                                        iframe_id = -1;
                                        List<long> frame_id_list = gchrome.container.GetBrowser().GetFrameIdentifiers();

                                        foreach (long tem_id in frame_id_list)
                                        {
                                            if (gchrome.container.GetBrowser().GetFrame(tem_id).Url?.Contains("https://band.us/") ?? false)
                                            {
                                                iframe_id = tem_id;
                                                break;
                                            }
                                        }

                                        // Failure here reports false and ends the run before any
                                        // submit attempt.
                                        if (iframe_id == -1)
                                        {
                                            this.isCheckedEnd = true;
                                            this.linkedUrl = "-1";
                                            retryCount = retryCount + 1;
                                            gchrome.webWindow.Dispatcher.Invoke(new Action(() =>
                                            {
                                                Module_Main.webBrowserView.SendResult(false);
                                            }));
                                            return;
                                        }
                                    }
                                    while (gchrome.ClickWebElement(".uButton.-sizeM.-disabled._btnSubmitPost"));

                                    // The submit button is clicked inside the band.us frame found
                                    // above. If it cannot be clicked, the run ends with
                                    // isCheckedEnd set and linkedUrl "-1".
                                    if (!gchrome.ClickWebElementScript(".uButton.-sizeM._btnSubmitPost.-confirm", iframe_id))
                                    {
                                        this.isCheckedEnd = true;
                                        this.linkedUrl = "-1";
                                        retryCount = retryCount + 1;
                                        gchrome.webWindow.Dispatcher.Invoke(new Action(() =>
                                        {
                                            Module_Main.webBrowserView.SendResult(false);
                                        }));
                                        return;
                                    }


                                    //닫기 버튼
                                    gchrome.ClickWebElement(".flexList");

                                    // After .flexList, the handler waits 3 seconds, clicks the
                                    // confirm button, waits 3 seconds again, and then clicks
                                    // submit a second time. A failure of that second submit also
                                    // reports false.
                                    if (await gchrome.TaskDelay(3000)) return;
                                    gchrome.ClickWebElement("button.uButton.-confirm._btnConfirm");

                                    if (await gchrome.TaskDelay(3000)) return;
                                    if (!gchrome.ClickWebElementScript(".uButton.-sizeM._btnSubmitPost.-confirm", iframe_id))
                                    {
                                        this.linkedUrl = "-1";
                                        retryCount = retryCount + 1;
                                        gchrome.webWindow.Dispatcher.Invoke(new Action(() =>
                                        {
                                            Module_Main.webBrowserView.SendResult(false);
                                        }));
                                        return;
                                    }

                                    // Blocks the current thread for one second before success is
                                    // recorded.
                                    System.Threading.Thread.Sleep(1000);
                                    // On success the retry count resets and linkedUrl becomes "1".
                                    // Later loads then fall outside the linkedUrl guard above and
                                    // are ignored.
                                    retryCount = 0;

                                    linkedUrl = "1";
                                    //작업완료 처리
                                    gchrome.webWindow.Dispatcher.Invoke(new Action(() =>
                                    {
                                        Module_Main.webBrowserView.SendResult(true);
                                    }));



                                }
                                else
                                {
                                    // "write Error" is not one of the values the guard skips, so
                                    // loads after this still enter the address branch.
                                    linkedUrl = "write Error";
                                    gchrome.webWindow.Dispatcher.Invoke(new Action(() =>
                                    {
                                        Module_Main.webBrowserView.SendResult(false);
                                    }));
                                }



                            }
                            //작업 중간에 페이지가 강제로 이동될 때
                            else
                            {
                                //주소 할당 후 또 다른 페이지로 이동될때 방지
                                if (!gchrome.TryCheckAccount.ContainsKey(chromeAddress)) return;

                                // On its first load, an address other than the target counts as a
                                // forced move: one more retry is counted, linkedUrl becomes "move
                                // Error", and failure is reported. Later loads of that same
                                // address (counter 1 or more) are ignored.
                                if (gchrome.TryCheckAccount[chromeAddress] < 1)
                                {
                                    retryCount = retryCount + 1;
                                    linkedUrl = "move Error";
                                    gchrome.webWindow.Dispatcher.Invoke(new Action(() =>
                                    {
                                        Module_Main.webBrowserView.SendResult(false);
                                    }));
                                }
                            }
                        }
                    }
                }
            }//end try
            catch (Exception ex)
            {
                // Errors during a requested stop are not shown.
                if (!Module_Main.IsWorkStop)
                {
                    DispatcherService.Invoke(new Action(() =>
                    {
                        Module_Main.ShowMessageBox("", "작업 간 예외상황 감지되었습니다 :: " + ex.ToString());
                    }));
                }
            }
        }

        /// <summary>
        /// Starts extracting posts from one band. It sets the account and band, puts the saved
        /// cookies back into the browser, loads the band page with GetBandPostStateChanged, and
        /// returns whether the dialog ended with true. Extracted posts are added to
        /// backPostWorkViewModel.postList. isCheckedEnd is not reset here, and the extraction loop
        /// checks it on each pass.
        /// </summary>
        public bool GetBandPost(SnsPro.Models.BandWorkAccount backWorkAccount, SnsPro.Models.Band workBand)
        {
            DispatcherService.Invoke(new Action(() =>
            {
                // Set on the dispatcher before navigation, because GetBandPostStateChanged does
                // nothing while getPostBand is null.
                this.mainBackWorkAccount = backWorkAccount;
                this.getPostBand = workBand;
            }));

            //쿠키 설정
            SetCookie();
            //Web Browser로딩 URL
            parsedUrl = "https://band.us/band/" + workBand.no;

            // parsedUrl has just been overwritten with the band address, which replaces any "1" or
            // "-1" left by an earlier run.
            Module_Main.webBrowserView.gChrome.RunChrome(Module_Main.webBrowserView.GetBrowser(), parsedUrl, "CanvasWebBrowser", null, GetBandPostStateChanged);

            bool isGetPost = false;

            //웹브라우저에서 BackChromeWork에 접근하여 유저검증 결과 반환 받기위해서 비동기처리(Result대기 상태로 둠)
            Module_Main.webBrowserView.Dispatcher.Invoke(new Action(() =>
            {
                Module_Main._webBrowserWindow = Module_Main.webBrowserView;
                Module_Main.webBrowserView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                bool? dialogResult = Module_Main.webBrowserView.ShowDialog();
                // True only when GetBandPostStateChanged reports success.
                isGetPost = (dialogResult == true);
            }));

            return isGetPost;
        }

        /// <summary>
        /// Rebuilds browser cookies from the account's customCookie string. Records are separated
        /// by '$' and fields by '^', so names and values must not contain either character. For
        /// example, "band.us^a^b$api.band.us^c^d$" sets two cookies; the empty piece after the last
        /// '$' is skipped. Records whose domain does not contain band.us are ignored.
        /// </summary>
        public void SetCookie()
        {
            var cookies = mainBackWorkAccount.customCookie.Split(new char[] { '$' });

            var cookieManager = Cef.GetGlobalCookieManager();

            foreach (string cookie_text in cookies)
            {
                if (String.IsNullOrEmpty(cookie_text))
                    continue;
                // A record with fewer than three fields throws IndexOutOfRangeException here, and
                // the exception reaches the caller.
                string[] cookie_info = cookie_text.Split(new char[] { '^' });
                if (!cookie_info[0].Contains("band.us"))
                    continue;

                var cookie = new Cookie
                {
                    Domain = cookie_info[0],
                    Name = cookie_info[1],
                    Value = cookie_info[2],
                };

                cookieManager.SetCookieAsync($"https://{cookie.Domain}", cookie);
            }
        }

        /// <summary>
        /// 게시글을 다른 밴드에 공유
        /// </summary>
        /// <param name="sender"></param>
        public async void AnotherWorkStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            // Handles each finished load during PostAnotherBandWork. On the post's own page it
            // opens the more-options menu, clicks the "다른 밴드에 올리기" item at a position computed
            // from the menu button, ticks each checked band in the picker, confirms and submits.
            // Every failure reports false with errorMsg filled where a reason is known, and
            // success sets linkedUrl to "1".
            try
            {
                gchrome = Module_Main.webBrowserView.gChrome;

                //페이지 완전히 로딩될때만 실행
                if (!e.IsLoading)
                {
                    //현재 웹브라우저에서 체크하고있는 주소
                    string chromeAddress = string.Empty;
                    // The address is captured once on the dispatcher and compared exactly with
                    // linkedUrl below.
                    Module_Main.webBrowserView.Dispatcher.Invoke(new Action(() =>
                    {
                        chromeAddress = gchrome.container.Address;
                    }));

                    if (chromeAddress == "about:blank")
                    {
                        return;
                    }
                    else if (this.mainBackWorkAccount != null && this.mainBackWorkBandList != null && this.mainBackWorkBandList.Count > 0)
                    {
                        // Waits 5 seconds after the load; if the delay is cancelled, the handler
                        // stops.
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

                        // The source is read only to mirror the other handlers; the menu HTML is
                        // fetched again further down.
                        string source = string.Empty;
                        if (gchrome.container != null && !gchrome.container.IsDisposed)
                            DispatcherService.Invoke(new Action(() => source = gchrome.container.GetSourceAsync().Result));
                        else { return; }

                        //dic에 주소 할당 여부 및 저장
                        if (gchrome.TryCheckAccount.Keys.Contains(chromeAddress))
                        {
                            // Same per-address load counter, used by the forced-move branch below.
                            gchrome.TryCheckAccount[chromeAddress]++;
                        }
                        else
                        {
                            gchrome.TryCheckAccount.Add(chromeAddress, 0);
                        }

                        if (linkedUrl != "" && linkedUrl != "1" && linkedUrl != "-1")
                        {
                            //작업할 주소일때
                            if (chromeAddress == this.linkedUrl)
                            {
                                //주소 입력 여부
                                if (!gchrome.TryCheckAccount.ContainsKey(chromeAddress)) return;

                                // The more-options button on the post page shows that the post is
                                // open and actionable. Without it, the account is reported as
                                // unable to write.
                                if (gchrome.CheckWebElement("#content > div > section > div > div > div._moreOptionListRegion > div > div > button"))
                                {
                                    //'#lnb' 제거
                                    gchrome.RemoveWebElement("#lnb");
                                    if (await gchrome.TaskDelay(100)) return;

                                    //'header' 제거
                                    gchrome.RemoveWebElement("#header");
                                    if (await gchrome.TaskDelay(100)) return;

                                    //쿠키설정
                                    gchrome.ClickWebElementScript(".bcm_btnCookieOff");
                                    // Opens the post's more-options menu. If it cannot be clicked,
                                    // the run fails with linkedUrl "-1".
                                    if (!gchrome.ClickWebElement("#content > div > section > div > div > div._moreOptionListRegion > div > div > button"))
                                    {
                                        this.isCheckedEnd = true;
                                        this.linkedUrl = "-1";
                                        retryCount = retryCount + 1;
                                        gchrome.webWindow.Dispatcher.Invoke(new Action(() =>
                                        {
                                            Module_Main.webBrowserView.SendResult(false);
                                        }));
                                        return;
                                    }

                                    // Waits half a second after the menu opens before reading it.
                                    if (await gchrome.TaskDelay(500)) return;

                                    //추출한 게시글만 공유 가능
                                    Post write_post = mainBackWorkPost;
                                    // Only posts produced by extraction carry the ■LinkPath::
                                    // marker. Any other post fails without touching the page
                                    // further.
                                    if (!write_post.postContent.Contains("■LinkPath::"))
                                    {
                                        this.isCheckedEnd = true;
                                        this.linkedUrl = "-1";
                                        retryCount = retryCount + 1;
                                        gchrome.webWindow.Dispatcher.Invoke(new Action(() =>
                                        {
                                            Module_Main.webBrowserView.SendResult(false);
                                        }));
                                        return;
                                    }

                                    //더보기 메뉴 목록
                                    string HTML = await gchrome.container.GetSourceAsync();
                                    // The source is HTML-decoded and parsed. It is then reloaded
                                    // with only the inner HTML of ul._postMoreMenuUl, so //li
                                    // below matches only menu entries. If that ul is missing, this
                                    // line throws and the outer catch shows the error without
                                    // calling SendResult.
                                    HtmlAgilityPack.HtmlDocument Doc_Data = new HtmlAgilityPack.HtmlDocument();
                                    HTML = HttpUtility.HtmlDecode(HTML);
                                    Doc_Data.LoadHtml(HTML);
                                    Doc_Data.LoadHtml(Doc_Data.DocumentNode.SelectSingleNode("//ul[@class='_postMoreMenuUl']").InnerHtml);

                                    // Reads the on-screen position of the menu button. The code
                                    // treats -888 in both coordinates as not found.
                                    int[] pos_arr = gchrome.GetPosWebElement(string.Format(gchrome.GetPosBySelector, "#content > div > section > div > div > div._moreOptionListRegion > div > div > button"), -1);
                                    // Checked before the offsets below move the point.
                                    bool isPosNotFound = pos_arr[0] == -888 && pos_arr[1] == -888;

                                    // Stays false unless some menu entry's text contains "다른 밴드에
                                    // 올리기".
                                    bool diffrentBandOK = false;
                                    for (int i = 0; i < Doc_Data.DocumentNode.SelectNodes("//li").Count; i++)
                                    {
                                        // Each menu entry moves the point 20 to the left and 38
                                        // down, and the step is applied before the entry is
                                        // checked, so entry i is clicked at i+1 steps. For
                                        // example, a button at (300,100) gives (280,138) for the
                                        // first entry, (260,176) for the second and (240,214) for
                                        // the third.
                                        pos_arr[0] -= 20;
                                        pos_arr[1] += 38;
                                        Debug.WriteLine(Doc_Data.DocumentNode.SelectNodes("//li")[i].InnerText);

                                        // The loop keeps going after a match, so any later entry
                                        // with the same text would also be clicked at its own
                                        // position.
                                        if (Doc_Data.DocumentNode.SelectNodes("//li")[i].InnerText.Trim().Contains("다른 밴드에 올리기"))
                                        {
                                            diffrentBandOK = true;
                                            // A position that was never found cannot be adjusted
                                            // into a real click point. The share fails with
                                            // linkedUrl "write error".
                                            if (isPosNotFound)
                                            {
                                                this.isCheckedEnd = true;
                                                errorMsg = "해당 게시글을 [ " + mainBackWorkAccount.workAccountId + " ]계정에 글쓰기 불가능합니다.";
                                                this.linkedUrl = "write error";
                                                retryCount = retryCount + 1;
                                                gchrome.webWindow.Dispatcher.Invoke(new Action(() =>
                                                {
                                                    Module_Main.webBrowserView.SendResult(false);
                                                }));
                                                return;
                                            }

                                            // Clicks the computed screen point, not a selector,
                                            // then waits one second.
                                            gchrome.ClickWebElement(pos_arr);
                                            if (await gchrome.TaskDelay(1000)) return;
                                            Debug.WriteLine(pos_arr[0] + " | " + pos_arr[1]);
                                        }
                                    }

                                    // No matching entry means the post cannot be shared to another
                                    // band.
                                    if (!diffrentBandOK)
                                    {
                                        this.isCheckedEnd = true;
                                        this.linkedUrl = "-1";
                                        errorMsg = "해당 게시글은 다른밴드에 공유할 수 없는 게시글입니다.";
                                        retryCount = retryCount + 1;
                                        gchrome.webWindow.Dispatcher.Invoke(new Action(() =>
                                        {
                                            Module_Main.webBrowserView.SendResult(false);
                                        }));
                                        return;
                                    }

                                    //공유할 밴드 목록
                                    HTML = await gchrome.container.GetSourceAsync();
                                    // The band picker is read from a fresh source and parsed. If
                                    // its ul cannot be found, the run fails with linkedUrl "-1"
                                    // and a message saying the target band list was not found.
                                    HTML = HttpUtility.HtmlDecode(HTML);
                                    Doc_Data.LoadHtml(HTML);
                                    try
                                    {
                                        Doc_Data.LoadHtml(Doc_Data.DocumentNode.SelectSingleNode("//ul[@data-viewname='DBandSelectCollectionView.SelectItemListView']").InnerHtml);
                                    }
                                    catch (Exception)
                                    {
                                        this.isCheckedEnd = true;
                                        this.linkedUrl = "-1";
                                        errorMsg = "해당 게시글을 공유할 밴드목록을 찾을 수 없습니다.";
                                        retryCount = retryCount + 1;
                                        gchrome.webWindow.Dispatcher.Invoke(new Action(() =>
                                        {
                                            Module_Main.webBrowserView.SendResult(false);
                                        }));
                                        return;
                                    }

                                    // For picker entry i, the code checks whether any band in the
                                    // list is checked and has a lowercased, trimmed name equal to
                                    // the entry's text. If so, it clicks that entry's label
                                    // through nth-child(i+1), because CSS nth-child counts from 1
                                    // (the third entry uses nth-child(3)). Bands missing from the
                                    // picker are skipped without error.
                                    for (int i = 0; i < Doc_Data.DocumentNode.SelectNodes("//li").Count; i++)
                                    {
                                        if (mainBackWorkBandList.Count(x => x.name.ToLower().Trim() == Doc_Data.DocumentNode.SelectNodes("//li")[i].InnerText.ToLower().Trim() && x.isChecked) > 0)
                                        {
                                            // A matched entry that cannot be clicked fails the
                                            // whole share, with linkedUrl "-1" and the account id
                                            // in errorMsg.
                                            if (!gchrome.ClickWebElement("#wrap > div.layerContainerView > div > section > div > div > div > div > ul > li:nth-child(" + (i + 1) + ") > label > span.text.-ellipsis"))
                                            {
                                                this.isCheckedEnd = true;
                                                errorMsg = "해당 게시글을 [ " + mainBackWorkAccount.workAccountId + " ]계정의 밴드 선택이 불가능합니다.";
                                                this.linkedUrl = "-1";
                                                retryCount = retryCount + 1;
                                                gchrome.webWindow.Dispatcher.Invoke(new Action(() =>
                                                {
                                                    Module_Main.webBrowserView.SendResult(false);
                                                }));
                                                return;
                                            }
                                        }
                                    }

                                    // The confirm and submit clicks are not checked. Success is
                                    // reported after the two 5-second waits whether or not those
                                    // clicks landed.
                                    gchrome.ClickWebElement("footer button.uButton.-confirm");
                                    if (await gchrome.TaskDelay(5000)) return;

                                    gchrome.ClickWebElement("button.uButton.-sizeM.-confirm._btnSubmitPost");
                                    if (await gchrome.TaskDelay(5000)) return;

                                    // Success resets the retry count. "1" makes later loads fall
                                    // outside the guard and be ignored.
                                    linkedUrl = "1";
                                    retryCount = 0;

                                    //작업완료 처리
                                    gchrome.webWindow.Dispatcher.Invoke(new Action(() =>
                                    {
                                        Module_Main.webBrowserView.SendResult(true);
                                    }));
                                }
                                else
                                {
                                    // No more-options button on the post page: the share fails and
                                    // errorMsg names the account.
                                    this.isCheckedEnd = true;
                                    errorMsg = "해당 게시글을 [ " + mainBackWorkAccount.workAccountId + " ]계정에 글쓰기 불가능합니다";
                                    this.linkedUrl = "-1";
                                    retryCount = retryCount + 1;
                                    gchrome.webWindow.Dispatcher.Invoke(new Action(() =>
                                    {
                                        Module_Main.webBrowserView.SendResult(false);
                                    }));
                                    return;
                                }

                            }
                            //작업 중간에 페이지가 강제로 이동될 때
                            else
                            {
                                //주소 할당 후 또 다른 페이지로 이동될때 방지
                                if (!gchrome.TryCheckAccount.ContainsKey(chromeAddress)) return;

                                // On its first load, any address other than the post link counts
                                // as a failed move to the target band. Later loads of the same
                                // address are ignored.
                                if (gchrome.TryCheckAccount[chromeAddress] < 1)
                                {
                                    this.isCheckedEnd = true;
                                    errorMsg = "[ " + mainBackWorkAccount.workAccountId + " ]계정의 작업밴드에 이동 불가능합니다";
                                    linkedUrl = "-1";
                                    retryCount = retryCount + 1;
                                    gchrome.webWindow.Dispatcher.Invoke(new Action(() =>
                                    {
                                        Module_Main.webBrowserView.SendResult(false);
                                    }));
                                    return;
                                }
                            }
                        }
                    }
                }
            }//end try
            catch (Exception ex)
            {
                // Errors during a requested stop are not shown.
                if (!Module_Main.IsWorkStop)
                {
                    DispatcherService.Invoke(new Action(() =>
                    {
                        Module_Main.ShowMessageBox("", "작업 간 예외상황 감지되었습니다 :: " + ex.ToString());
                    }));
                }
            }
        }


        /// <summary>
        /// 밴드 게시글 추출
        /// </summary>
        /// <param name="sender"></param>
        public async void GetBandPostStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            // Handles each finished load during GetBandPost. On the band page it clicks the first
            // post it can open, then repeats: read the page, parse the displayed post card, send
            // the "R" key command, and add the parsed post with its link to the view model. The
            // loop ends when the card stops changing, when isCheckedEnd is set, or when a stop is
            // requested. Unlike the other handlers, any finished address that does not contain
            // parsedUrl fails the run at once.
            try
            {
                gchrome = Module_Main.webBrowserView.gChrome;

                //페이지 완전히 로딩될때만 실행
                if (!e.IsLoading)
                {
                    //현재 웹브라우저에서 체크하고있는 주소
                    string chromeAddress = string.Empty;
                    // The address is read on the dispatcher and tested with Contains against
                    // parsedUrl below.
                    Module_Main.webBrowserView.Dispatcher.Invoke(new Action(() =>
                    {
                        chromeAddress = gchrome.container.Address;
                    }));

                    if (chromeAddress == "about:blank")
                    {
                        return;
                    }
                    else if (this.mainBackWorkAccount != null && this.getPostBand != null)
                    {
                        // Waits 5 seconds after the load; if the delay is cancelled, the handler
                        // stops.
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

                        // The source is read only to mirror the other handlers; the loop below
                        // fetches its own HTML.
                        string source = string.Empty;
                        if (gchrome.container != null && !gchrome.container.IsDisposed)
                            DispatcherService.Invoke(new Action(() => source = gchrome.container.GetSourceAsync().Result));
                        else { return; }

                        //dic에 주소 할당 여부 및 저장
                        if (gchrome.TryCheckAccount.Keys.Contains(chromeAddress))
                        {
                            // The per-address counter is kept up to date here, but this handler
                            // never reads it.
                            gchrome.TryCheckAccount[chromeAddress]++;
                        }
                        else
                        {
                            gchrome.TryCheckAccount.Add(chromeAddress, 0);
                        }

                        //작업해야할 링크주소에 있을 시
                        //게시글 추출
                        if (parsedUrl != "1" && parsedUrl != "-1")
                        {
                            //작업할 주소일때
                            if (chromeAddress.Contains(parsedUrl))
                            {
                                // The search input shows that the band page has loaded. Without it
                                // the run fails with parsedUrl "-1".
                                if (gchrome.CheckWebElement("#input_search"))
                                {
                                    //쿠키설정
                                    gchrome.ClickWebElementScript(".bcm_btnCookieOff");
                                    // Candidate selectors for the first post are tried in order,
                                    // and the first successful click wins. There is a half-second
                                    // wait after each failed try.
                                    string[] MainPostContents = new string[]
                                    {
                                        "span.ellipsis > strong",
                                        "#content > section > div:nth-child(15) > div:nth-child(2) > div > div:nth-child(1) > div > div:nth-child(2)",
                                        "#content > section > div:nth-child(16) > div:nth-child(2) > div > div:nth-child(1) > div > div:nth-child(2) > div.postMain > div > div.dPostTextView > div > p",
                                    };

                                    // Removes #lnb, #header, the tag swipe strip and a link inside
                                    // the first post's text, with a short wait after each removal,
                                    // before the post is clicked.
                                    gchrome.RemoveWebElement("#lnb");
                                    if (await gchrome.TaskDelay(100)) return;

                                    //'header' 제거
                                    gchrome.RemoveWebElement("#header");
                                    if (await gchrome.TaskDelay(100)) return;
                                    gchrome.RemoveWebElement(".postClassTagSwipe");
                                    if (await gchrome.TaskDelay(100)) return;
                                    gchrome.RemoveWebElement("#content > section > div:nth-child(16) > div:nth-child(2) > div > div:nth-child(1) > div > div:nth-child(2) > div.postMain > div > div.dPostTextView > div > p > a");
                                    if (await gchrome.TaskDelay(100)) return;

                                    bool IsClickContent = false;
                                    foreach (var PostContent in MainPostContents) 
                                    {
                                            if (gchrome.ClickWebElement(PostContent))
                                            {
                                                IsClickContent = true;
                                                break;
                                            }

                                        if (await gchrome.TaskDelay(500)) return;
                                    }

                                    // If no candidate could be clicked, there is no post to walk
                                    // through, so the run fails and one retry is counted.
                                    if (!IsClickContent)
                                    {
                                        this.isCheckedEnd = true;
                                        parsedUrl = "-1";
                                        retryCount = retryCount + 1;
                                        gchrome.webWindow.Dispatcher.Invoke(new Action(() =>
                                        {
                                            Module_Main.webBrowserView.SendResult(false);
                                        }));
                                        return;
                                    }

                                    if (await gchrome.TaskDelay(500)) return;

                                    // Holds the card parsed on the previous pass. When a new read
                                    // returns the same outer HTML, the "R" key command did not
                                    // change the card, and the loop stops.
                                    HtmlAgilityPack.HtmlNode Node_Init = null;
                                    while (true)
                                    {
                                        if (await gchrome.TaskDelay(500)) return;
                                        // isCheckedEnd and IsWorkStop are checked on every pass
                                        // after the half-second wait.
                                        if (this.isCheckedEnd)
                                            break;
                                        if (Module_Main.IsWorkStop)
                                            break;

                                        string HTML = await gchrome.container.GetSourceAsync();

                                        HtmlAgilityPack.HtmlDocument Doc_Data = new HtmlAgilityPack.HtmlDocument();
                                        Doc_Data.LoadHtml(HTML);
                                        // Selects the first section whose class contains
                                        // "cPostCard _postCard".
                                        HtmlAgilityPack.HtmlNode Node_Data = Doc_Data.DocumentNode.SelectSingleNode("//section[contains(@class,'cPostCard _postCard')]");

                                        if (Node_Init != null)
                                        {
                                            if (Node_Init.OuterHtml == Node_Data.OuterHtml)
                                            {
                                                break;
                                            }
                                        }

                                        // The time text is taken from the first a element whose
                                        // class is exactly "time". It is later used to build the
                                        // name passed to GetPost.
                                        string Time = Doc_Data.DocumentNode.SelectSingleNode("//a[@class='time']").InnerText;

                                        // The card is taken from the HTML read before the key
                                        // press, so the parsed post is the one shown before "R" is
                                        // sent.
                                        Node_Init = Doc_Data.DocumentNode.SelectSingleNode("//section[contains(@class,'cPostCard _postCard')]");

                                        // The browser gets focus first so that the key command
                                        // goes to the page.
                                        gchrome.SetWebBrowserFocus();

                                        gchrome.KeyPressWebElement("R");
                                        if (await gchrome.TaskDelay(700)) return;

                                        // A page without a post card ends the run with parsedUrl
                                        // set to "getBandPost Error".
                                        if (Node_Init == null)
                                        {
                                            parsedUrl = "-1";
                                            this.isCheckedEnd = true;
                                            parsedUrl = "getBandPost Error";
                                            gchrome.webWindow.Dispatcher.Invoke(new Action(() =>
                                            {
                                                Module_Main.webBrowserView.SendResult(false);
                                            }));
                                            return;
                                        }

                                        // A null result from GetPost skips this card; the loop
                                        // continues either way.
                                        Post ParsePost = GetPost(Node_Init, Time + "추출문서");
                                        if (ParsePost != null)
                                        {
                                            // The link comes from the href of the first anchor
                                            // whose style attribute is exactly "cursor: auto;". It
                                            // is appended to the content as a {■LinkPath::…} token
                                            // and stored in postLinkPath, which
                                            // PostAnotherBandWork loads and
                                            // AnotherWorkStateChanged compares with the browser
                                            // address.
                                            string LinkPath = Doc_Data.DocumentNode.SelectSingleNode("//a[@style='cursor: auto;']").Attributes["href"].Value;
                                            ParsePost.postContent += "{■LinkPath::" + LinkPath + "}";

                                            ParsePost.postLinkPath = LinkPath;

                                            // Added on the dispatcher thread. GetPost numbers the
                                            // next post from this list's count.
                                            DispatcherService.Invoke(new Action(() => { backPostWorkViewModel.postList.Add(ParsePost); }));
                                        }
                                    }

                                    // Any loop exit, including a stop request, ends here and
                                    // reports success.
                                    parsedUrl = "1";

                                    this.isCheckedEnd = true;

                                    //작업완료 처리
                                    gchrome.webWindow.Dispatcher.Invoke(new Action(() =>
                                    {
                                        Module_Main.webBrowserView.SendResult(true);
                                    }));
                                }
                                else
                                {
                                    // The band page loaded without its search input.
                                    parsedUrl = "-1";
                                    this.isCheckedEnd = true;
                                   
                                    gchrome.webWindow.Dispatcher.Invoke(new Action(() =>
                                    {
                                        Module_Main.webBrowserView.SendResult(false);
                                    }));
                                    return;
                                }
                            }
                            else
                            {
                                // The finished address does not contain the band address. There is
                                // no first-load check here, so any other page ends the run.
                                parsedUrl = "-1";
                                this.isCheckedEnd = true;
                               
                                gchrome.webWindow.Dispatcher.Invoke(new Action(() =>
                                {
                                    Module_Main.webBrowserView.SendResult(false);
                                }));
                                return;
                            }
                        }
                    }
                }
            }//end try
            catch (Exception ex)
            {
                // Errors during a requested stop are not shown.
                if (!Module_Main.IsWorkStop)
                {
                    DispatcherService.Invoke(new Action(() =>
                    {
                        Module_Main.ShowMessageBox("", "작업 간 예외상황 감지되었습니다 :: " + ex.ToString());
                    }));
                }
            }
        }

        /// <summary>
        /// Builds a Post from one post card. It walks every div in the card: a div whose
        /// data-viewname is DPostTextView adds its txtBody text followed by CRLF, and one marked
        /// DPostPhotoView adds "{src}" on its own line and increases postImageCnt. Divs with any
        /// other data-viewname, or none, are skipped. The Name argument is not used. It returns
        /// null after any exception.
        /// </summary>
        public Post GetPost(HtmlAgilityPack.HtmlNode NODE, string Name)
        {
            try
            {
                Post get_post = new Post();
                string get_post_contents = string.Empty;

                HtmlAgilityPack.HtmlDocument post_data = new HtmlAgilityPack.HtmlDocument();
                post_data.LoadHtml(NODE.InnerHtml);
                // A card without divs produces an empty content and title but still returns a
                // Post.
                if (post_data.DocumentNode.SelectSingleNode("//div") != null)
                {
                    for (int i = 0; i < post_data.DocumentNode.SelectNodes("//div").Count; i++)
                    {
                        // //div selects every div in the card at any depth, so nested views are
                        // found too.
                        HtmlNode get_post_node = post_data.DocumentNode.SelectNodes("//div")[i];
                        if (get_post_node.Attributes["data-viewname"] == null)
                        {

                        }
                        else if (get_post_node.Attributes["data-viewname"].Value.Equals("DPostTextView"))
                        {
                            //html decode로 특수문자열 변환( &quot; -> " ) 
                            HtmlAgilityPack.HtmlDocument Doc_Data = new HtmlAgilityPack.HtmlDocument();
                            Doc_Data.LoadHtml(get_post_node.InnerHtml);
                            // Only the inner HTML of div.txtBody is kept, and "<br>" is replaced
                            // with CRLF before InnerText is read, so line breaks survive as text.
                            // A text view without txtBody throws, and GetPost returns null after
                            // showing the error.
                            Doc_Data.LoadHtml(Doc_Data.DocumentNode.SelectSingleNode("//div[@class='txtBody']").InnerHtml.Replace("<br>", "\r\n"));

                            get_post_contents += Doc_Data.DocumentNode.InnerText.Trim() + "\r\n";
                        }
                        else if (get_post_node.Attributes["data-viewname"].Value.Equals("DPostPhotoView"))
                        {
                            HtmlAgilityPack.HtmlDocument Doc_Data = new HtmlAgilityPack.HtmlDocument();
                            Doc_Data.LoadHtml(get_post_node.InnerHtml);

                            // postImageCnt is stored as a string, so it is parsed, increased by
                            // one and written back for each photo view.
                            get_post.postImageCnt = (int.Parse(get_post.postImageCnt) + 1).ToString();
                            get_post_contents += "\r\n{" + Doc_Data.DocumentNode.SelectSingleNode("//img").Attributes["src"].Value + "}\r\n";

                        }
                    }
                }
                // The tick comes from the local clock at parse time.
                get_post.tick = DateTime.Now.Ticks.ToString();
                // The number is one more than the current list size. With three posts already in
                // postList, this post gets idx "4". Posts are added to the list in parse order, so
                // the numbers rise one by one.
                get_post.idx = (this.backPostWorkViewModel.postList.Count + 1).ToString();
                // The title is the trimmed content with CR removed and LF turned into a space, so
                // "Hello\r\nWorld" becomes "Hello World". Image tokens stay in the title.
                get_post.postTitle = get_post_contents.Trim().Replace("\r", string.Empty).Replace("\n", " ");
                get_post.postContent = get_post_contents;
                System.Diagnostics.Debug.WriteLine("content::" + get_post_contents);
                return get_post;
            }
            catch (System.Threading.ThreadAbortException)
            {
                // A thread abort returns null without any message.
                return null;
            }
            catch (Exception ex)
            {
                // Other failures are shown to the user and return null, and the extraction loop
                // skips that card.
                Module_Main.ShowMessageBox("", "밴드 게시글 내용을 가져오는 중 예외가 발생하였습니다." + ex.ToString());
                return null;
            }
        }
    }
}
