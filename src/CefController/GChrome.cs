/*
 * Drives an embedded CefSharp browser inside a WPF window and automates pages by evaluating
 * JavaScript snippets and sending synthetic mouse and keyboard events to the browser host. The
 * flow has three steps. RunChrome installs the browser with its request and dialog handlers.
 * SetGChrome places it on a named canvas. The element helpers then scroll to an element, read its
 * bounding rectangle and click or type at those coordinates. Methods that touch WPF controls
 * re-post themselves to the window's dispatcher, while the element helpers block the caller with
 * Wait and Thread.Sleep. GRequestHandler watches outgoing requests and keeps copies of selected
 * headers for other code to read.
 */
#nullable disable warnings
using CefSharp;
using CefSharp.Handler;
using CefSharp.Wpf;
using HtmlAgilityPack;
using Microsoft.Win32;
using Newtonsoft.Json;
using SnsPro.Helper;
using SnsPro.Windows;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace SnsPro.CefController
{
    /// <summary>
    /// Holds one browser control and the per-browser automation state. The container must be
    /// assigned, through RunChrome or directly, before any element helper is used.
    /// </summary>
    public class GChrome
    {
        /// <summary>
        /// The window is kept for its Dispatcher and for name lookups; every UI-thread check in
        /// this class goes through it.
        /// </summary>
        public GChrome(Win_WebBrowser _win)
        {
            webWindow = _win;
        }
        public ChromiumWebBrowser container { get; set; } = null;
        /// <summary>
        /// Shared by TaskDelay; each call cancels the previous source and replaces it, so only the
        /// most recent delay stays alive.
        /// </summary>
        public CancellationTokenSource TaskManager { get; set; } = new CancellationTokenSource();
        /// <summary>
        /// Set only when RunChrome creates the default handler, so callers can read the headers it
        /// captured; stays null when a custom handler is passed in.
        /// </summary>
        public GRequestHandler? _GRequestHandler = null;
        public CookieContainer Cookies { get; set; } = new CookieContainer();
        public bool IsLoading { get; set; } = true; 
        public string StrCookies { get; set; } = "";
        public string customCookies { get; set; } = "";
        public Win_WebBrowser webWindow { get; set; } = null;
        /// <summary>
        /// Emptied at the start of every RunChrome on the UI thread.
        /// </summary>
        public Dictionary<string, int> TryCheckAccount { get; set; } = new Dictionary<string, int>();
        /// <summary>
        /// Each template is filled with string.Format, and the selector lands inside single quotes,
        /// so a selector holding an unescaped single quote breaks the script.
        /// </summary>
        public string ClickEleBySeletor = "document.querySelector('{0}').click();";

        public string CheckEleBySeletor = "document.querySelector('{0}').checked;";

        public string RemoveEleBySeletor = "document.querySelector('{0}').style.display = 'none';";


        /// <summary>
        /// Hides the third element (index 2) with the given tag name, not every match.
        /// </summary>
        public string RemoveEleBySeletorAll = "document.getElementsByTagName('{0}')[2].style.display = 'none';";

        public string GetPosByTag = "document.getElementsByTagName('{0}').getBoundingClientRect().toJSON();";

        public string GetPosBySelector = "document.querySelector('{0}').getBoundingClientRect().toJSON();";

        /// <summary>
        /// Braces are doubled so the JavaScript survives string.Format, then the &lt;0&gt; marker
        /// becomes {0}. For example, formatting with "#btn" yields a script that scrolls #btn into
        /// view and does nothing if the element is absent.
        /// </summary>
        public string MovePosBySelector = @"(function(){var el=document.querySelector('<0>');if(el){el.scrollIntoView()}})();".Replace("{", "{{").Replace("}", "}}").Replace("<0>", "{0}");
        /// <summary>
        /// Values are Windows virtual-key codes. A two-element entry means modifier then key: "붙"
        /// maps to {17,86}, so KeyPressWebElement sends key 86 with the Control flag. A one-element
        /// entry is sent as a plain key press.
        /// </summary>
        public Dictionary<string, int[]> KeyDic = new Dictionary<string, int[]>()
            {    {"엔",new int[1]{13}},  {"씨", new int[1]{16} }, {"컨", new int[1] { 17 } }, {"탭", new int[1] { 9 } },  {"하", new int[1] { 40 } }, { "v", new int[1] { 86 } },
                 {"붙",new int[2]{17,86}} ,    {"R",new int[1]{39}}   ,   {"L", new int[1] { 37 } },   {"CA",new int[2]{17,65}}  ,   {"DEL",new int[1]{46}}  ,
            {"복",new int[2]{17,67}},{"아",new int[1]{40} } ,{ "TAB",new int[1]{9}},{"찾",new int[2]{17,70}},
                 { "ESC", new int[1] { 27} },{"옆",new int[1]{39}},{"DOWN",new int[1]{40} },{"UP",new int[1]{38} },{"LEFT",new int[1]{37} }
            };


        /// <summary>
        /// 웹브라우저 강제종료
        /// </summary>
        public bool IsEnd { get; set; } = false;
        /// <summary>
        /// Not read or written by any method shown here.
        /// </summary>
        public Window TargetWindow = null;
        /// <summary>
        /// 클릭할 요-소 좌표값을 읽어 물리적인 클릭를 처리하는 함수
        /// </summary>
        public bool ClickWebElement(int[] pos_arr)
        {

            // Press and release are sent as two separate events 15 ms apart at a point inset 2
            // pixels right and down. For example, pos_arr {100,50} produces a click at (102,52).
            // pos_arr must hold at least two values.
            container.GetBrowser().GetHost().SendMouseClickEvent(pos_arr[0] + 2, pos_arr[1] + 2, MouseButtonType.Left, false, 1, CefEventFlags.None);
            Thread.Sleep(15);
            container.GetBrowser().GetHost().SendMouseClickEvent(pos_arr[0] + 2, pos_arr[1] + 2, MouseButtonType.Left, true, 1, CefEventFlags.None);

            Thread.Sleep(15);
            return true;
        }

        /// <summary>
        /// 웹엘리먼트 위치 값을 알려 주는 함수
        /// </summary>
        public int[] GetPosWebElement(string scriptStr, long frameId = -1)
        {

            // Both fields set to -888 is the "not found" sentinel that CheckWebElement and
            // ClickWebElement test for; it is returned unchanged whenever the rectangle cannot be
            // read.
            int[] default_pos = new int[2] { -888, -888 };
            if (container == null || container.IsDisposed) { return default_pos; };
            IFrame frame = null;
            // -1 selects the main frame; any other id is looked up on the browser, so the script
            // runs inside that frame and the coordinates are relative to its own viewport.
            if (frameId != -1)
            {
                frame = container.GetBrowser().GetFrame(frameId);
            }
            else
            {
                frame = container.GetMainFrame();
            }

            Task<JavascriptResponse> task1 = frame.EvaluateScriptAsync(scriptStr);
            // Blocks the calling thread until the renderer answers. Calling this on a thread that
            // the evaluation itself needs to complete would hang.
            task1.Wait();

            JavascriptResponse response = task1.Result;
            // When the script fails, for example because querySelector returned null and
            // getBoundingClientRect threw, Result is null. It then serializes to "null", neither
            // regex matches, and the sentinel is returned.
            var setRs = !response.Success ? response.Message : response.Result ?? "null";

            if (setRs != null)
            {
                object _data = task1.Result.Result;
                // The rect is serialized back to JSON and the coordinates are read with regexes. x
                // and y are the rect's top-left corner.
                string _json = JsonConvert.SerializeObject(_data).ToTString(true);

                // The first pattern takes the text between the first x": and the next comma; the
                // second takes the text after y": up to a comma or closing brace. Both are
                // case-insensitive.
                var _matchX = System.Text.RegularExpressions.Regex.Match(_json, "(?ix)x\\\":([^,]*?),");
                string _x = (_matchX.Groups[1]).ToTString(true).Trim();
                string _y = (System.Text.RegularExpressions.Regex.Match(_json, "(?ix)Y\\\":([^,}]*?)[,}]").Groups[1]).ToTString(true).Trim();
                // Both captures must contain a digit before they are parsed. Values are rounded to
                // whole pixels: x 120.6 and y 45.2 give {121,45}.
                if (Regex.IsMatch(_x, @"(?ix)[0-9]+") && Regex.IsMatch(_y, @"(?ix)[0-9]+"))
                {
                    default_pos[0] = Math.Round(_x.ToDouble()).ToInt32();
                    default_pos[1] = Math.Round(_y.ToDouble()).ToInt32();
                }
            }
            return default_pos;

        }

        /// <summary>
        /// 웹엘리먼트 위치 확인
        /// </summary>
        public bool CheckWebElement(string queryStr, string frameName = null, long frameId = -1)
        {

            if (container == null || container.IsDisposed) { return false; }
            // Existence is judged by whether a bounding rectangle could be read, so an element
            // that exists but whose script fails counts as missing.
            int[] default_pos = GetPosWebElement(string.Format(GetPosBySelector, queryStr), frameId);
            if (default_pos[0] == -888 && default_pos[1] == -888) return false;
            return true;
        }


        /// <summary>
        /// 웹엘리먼트 클릭처리
        /// </summary>
        public bool ClickWebElement(string queryStr, int[] arrPos = null, long frameId = -1, string frameStr = "")
        {

            if (container == null || container.IsDisposed) { return false; }
            IFrame frame = null;
            int[] defaultFramePos = new int[2] { 0, 0 };
            if (frameId != -1)
            {
                frame = container.GetBrowser().GetFrame(frameId);
                // The offset is the position of the frame element itself, read in the main frame
                // because no frameId is passed, and it is added only when both frameId and
                // frameStr are given.
                if (frameStr != "")
                {
                    defaultFramePos = GetPosWebElement(string.Format(GetPosBySelector, frameStr));
                }
            }
            else
            {
                frame = container.GetMainFrame();
            }

            // Scrolling first makes the element visible, so its rectangle lies inside the viewport
            // where the host accepts mouse events; the script result is not used to decide
            // anything.
            Task<JavascriptResponse> task2 = frame.EvaluateScriptAsync(string.Format(MovePosBySelector, queryStr));
            task2.Wait();

            JavascriptResponse response2 = task2.Result;
            var setRs = !response2.Success ? response2.Message : response2.Result ?? "null";

            // Gives the scroll time to settle before the rectangle is read. Reading earlier could
            // return pre-scroll coordinates and click the wrong spot.
            System.Threading.Thread.Sleep(500);
            int[] default_pos = GetPosWebElement(string.Format(GetPosBySelector, queryStr), frameId);
            if (default_pos[0] == -888 && default_pos[1] == -888) return false;

            // arrPos replaces the default 2-pixel inset with an explicit offset from the element's
            // top-left corner, for clicks that must land deeper inside the element.
            if (arrPos != null)
            {
                container.GetBrowser().GetHost().SendMouseClickEvent(defaultFramePos[0] + default_pos[0] + arrPos[0], defaultFramePos[1] + default_pos[1] + arrPos[1], MouseButtonType.Left, false, 1, CefEventFlags.None);
                Thread.Sleep(15);
                container.GetBrowser().GetHost().SendMouseClickEvent(defaultFramePos[0] + default_pos[0] + arrPos[0], defaultFramePos[1] + default_pos[1] + arrPos[1], MouseButtonType.Left, true, 1, CefEventFlags.None);
                Thread.Sleep(15);

            }
            else
            {
                container.GetBrowser().GetHost().SendMouseClickEvent(defaultFramePos[0] + default_pos[0] + 2, defaultFramePos[1] + default_pos[1] + 2, MouseButtonType.Left, false, 1, CefEventFlags.None);
                Thread.Sleep(15);
                container.GetBrowser().GetHost().SendMouseClickEvent(defaultFramePos[0] + default_pos[0] + 2, defaultFramePos[1] + default_pos[1] + 2, MouseButtonType.Left, true, 1, CefEventFlags.None);
                Thread.Sleep(15);
            }
            return true;
        }

        /// <summary>
        /// 웹엘리먼트 삭제
        /// </summary>
        public void RemoveWebElement(string queryStr)
        {
            // Hides the element with display:none instead of removing it. The script result is
            // ignored, and there is no null or disposed check on the container here.
            Task<JavascriptResponse> task1 = container.EvaluateScriptAsync(string.Format(RemoveEleBySeletor, queryStr));
            task1.Wait();
            // Short pause so the page can reflow before the next step runs.
            Thread.Sleep(100);

        }
        /// <summary>
        /// 글쓰기 클릭
        /// </summary>
        /// <param name="queryStr">글쓰기 엑스 패스</param>
        /// <param name="inputStr">입력 내용</param>
        public bool KeyPressWebElement(string queryStr, string inputStr, int[] arrPos = null, long frameId = -1, string frameStr = "")
        {
            if (container == null || container.IsDisposed) { return false; }
            IFrame frame = null;
            if (frameId != -1)
            {
                frame = container.GetBrowser().GetFrame(frameId);

            }
            else
            {
                frame = container.GetMainFrame();
            }
            Task<JavascriptResponse> task2 = frame.EvaluateScriptAsync(string.Format(MovePosBySelector, queryStr));
            task2.Wait();

            JavascriptResponse response2 = task2.Result;
            var setRs = !response2.Success ? response2.Message : response2.Result ?? "null";
            if (setRs != null)
            {
                // Waits a full second after scrolling. ClickWebElement then scrolls again and
                // waits its own 500 ms before clicking.
                System.Threading.Thread.Sleep(1000);
                if (ClickWebElement(queryStr, arrPos, frameId, frameStr))
                {
                    for (int i = 0; i < inputStr.Length; i++)
                    {
                        string _keyStr = inputStr.Substring(i, 1);

                        if (KeyDic.Keys.Contains(_keyStr))
                        {
                            if (KeyDic[_keyStr].Length > 1)
                            {

                                // Control is used when the first code is 17 and Alt otherwise.
                                // Only the second code is sent as the key itself, so the modifier
                                // is carried by the flags rather than by a separate key event.
                                KeyEvent keyDown = new KeyEvent()
                                {
                                    WindowsKeyCode = KeyDic[_keyStr][1],
                                    FocusOnEditableField = true,
                                    IsSystemKey = false,
                                    Modifiers = (KeyDic[_keyStr][0] == 17) ? CefEventFlags.ControlDown : CefEventFlags.AltDown,
                                    Type = KeyEventType.KeyDown
                                };
                                container.GetBrowser().GetHost().SendKeyEvent(keyDown);
                                Thread.Sleep(100);
                                keyDown = new KeyEvent()
                                {
                                    WindowsKeyCode = KeyDic[_keyStr][1],
                                    FocusOnEditableField = true,
                                    IsSystemKey = false,
                                   Modifiers = (KeyDic[_keyStr][0] == 17) ? CefEventFlags.ControlDown : CefEventFlags.AltDown, 
                                    Type = KeyEventType.KeyUp
                                };
                                container.GetBrowser().GetHost().SendKeyEvent(keyDown);
                                // 100 ms between every down and up event sets the typing pace:
                                // each supported character costs about 200 ms.
                                Thread.Sleep(100);
                            }
                            else
                            {

                                KeyEvent keyDown = new KeyEvent()
                                {
                                    WindowsKeyCode = KeyDic[_keyStr][0],
                                    FocusOnEditableField = true,
                                    IsSystemKey = false,
                                    Modifiers = CefEventFlags.None,
                                    Type = KeyEventType.KeyDown
                                };
                                container.GetBrowser().GetHost().SendKeyEvent(keyDown);
                                Thread.Sleep(100);
                                keyDown = new KeyEvent()
                                {
                                    WindowsKeyCode = KeyDic[_keyStr][0],
                                    FocusOnEditableField = true,
                                    IsSystemKey = false,
                                    Modifiers = CefEventFlags.None,
                                    Type = KeyEventType.KeyUp
                                };
                                container.GetBrowser().GetHost().SendKeyEvent(keyDown);
                                Thread.Sleep(100);
                            }
                        }
                        else
                        {
                            // Stops at the first character missing from KeyDic and returns false;
                            // characters already typed stay in the field.
                            Module_Main.ShowMessageBox("", $"지원하지 문자입니다. {_keyStr}을 빼주세요.");
                            return false;
                        }

                    }
                    return true;
                }
                else return false;
            }
            else return false;


        }
        /// <summary>
        /// 키입력
        /// </summary>
        public void KeyPressWebElement(string inputStr)
        {
            if (container == null || container.IsDisposed) { return; }
            for (int i = 0; i < inputStr.Length; i++)
            {
                string _keyStr = inputStr.Substring(i, 1);

                if (KeyDic.Keys.Contains(_keyStr))
                {
                    if (KeyDic[_keyStr].Length > 1)
                    {

                        // In this overload a combination key gets only a KeyDown event; single
                        // keys get both down and up.
                        KeyEvent keyDown = new KeyEvent()
                        {
                            WindowsKeyCode = KeyDic[_keyStr][1],
                            FocusOnEditableField = true,
                            IsSystemKey = false,
                            Modifiers = (KeyDic[_keyStr][0] == 17) ? CefEventFlags.ControlDown : CefEventFlags.AltDown,
                            Type = KeyEventType.KeyDown
                        };
                        container.GetBrowser().GetHost().SendKeyEvent(keyDown);
                        Thread.Sleep(100);
                    }
                    else
                    {

                        KeyEvent keyDown = new KeyEvent()
                        {
                            WindowsKeyCode = KeyDic[_keyStr][0],
                            FocusOnEditableField = true,
                            IsSystemKey = false,
                            Modifiers = CefEventFlags.None,
                            Type = KeyEventType.KeyDown
                        };
                        container.GetBrowser().GetHost().SendKeyEvent(keyDown);
                        Thread.Sleep(100);
                        keyDown = new KeyEvent()
                        {
                            WindowsKeyCode = KeyDic[_keyStr][0],
                            FocusOnEditableField = true,
                            IsSystemKey = false,
                            Modifiers = CefEventFlags.None,
                            Type = KeyEventType.KeyUp
                        };
                        container.GetBrowser().GetHost().SendKeyEvent(keyDown);
                        Thread.Sleep(100);
                    }
                }
                else
                {
                    // Unlike the overload above, an unsupported character only shows the message
                    // and typing continues with the next character.
                    Module_Main.ShowMessageBox("", $"지원하지 문자입니다. {_keyStr}을 빼주세요.");
                }

            }

        }
        /// <summary>
        /// Clicks through the DOM's click() rather than synthetic mouse events, so it does not
        /// depend on the element being visible or scrolled into place.
        /// </summary>
        public bool ClickWebElementScript(string queryStr, long frameId = -1)
        {
            try
            {
                // IsDisposed is read before the null test, so a null container throws here; the
                // catch then turns that into false.
                if (container.IsDisposed || container == null) { return false; }
                IFrame frame = null;
                if (frameId != -1)
                {
                    frame = container.GetBrowser().GetFrame(frameId);
                }
                else
                {
                    frame = container.GetMainFrame();
                }

                Debug.WriteLine("frame.Name::" + frame.Name);
                Task<JavascriptResponse> task1 = frame.EvaluateScriptAsync(string.Format(ClickEleBySeletor, queryStr));
                // The script's result is not inspected, so true means only that the evaluation
                // completed without throwing, not that an element was found and clicked.
                task1.Wait();
                Thread.Sleep(100);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Puts the current container onto the canvas named strControl and registers it under
        /// strControl + "Canvas", so the next call can find and replace it.
        /// </summary>
        public void SetGChrome(string strControl)
        {
            // BeginInvoke queues the work and returns at once, so the browser may not be on the
            // canvas yet when a call from another thread returns.
            if (!webWindow.Dispatcher.CheckAccess())
            {
                webWindow.Dispatcher.BeginInvoke((Action)(() =>
                {
                    SetGChrome(strControl);
                }));
            }
            else
            {
                Canvas Canvas_WebBrowser = (Canvas)webWindow.FindName(strControl);
                ChromiumWebBrowser containerOld = (ChromiumWebBrowser)webWindow.FindName(strControl + "Canvas");

                // The container is sized to the canvas's current ActualWidth and ActualHeight,
                // which stay zero until the canvas has been laid out.
                container.Name = strControl + "Canvas";
                container.Width = Canvas_WebBrowser.ActualWidth;
                container.Height = Canvas_WebBrowser.ActualHeight;
                // The browser already placed on this canvas stays where it is.
                if (containerOld == container) return;
                // The earlier browser is taken off the canvas, its name is freed so RegisterName
                // below does not collide, and it is disposed.
                if (containerOld != null)
                {
                    Canvas_WebBrowser.Children.Remove(containerOld);
                    Canvas_WebBrowser.UnregisterName(strControl + "Canvas");
                    containerOld.Dispose();

                    container.Name = strControl + "Canvas";
                    container.Width = Canvas_WebBrowser.ActualWidth;
                    container.Height = Canvas_WebBrowser.ActualHeight;
                }
                // The browser is pinned to the canvas's top-left corner at z-index 0, and its name
                // is registered so FindName in a later call returns it.
                Canvas_WebBrowser.Children.Add(container);
                Canvas.SetLeft(container, 0);
                Canvas.SetTop(container, 0);
                System.Windows.Controls.Panel.SetZIndex(container, 0);
                Canvas_WebBrowser.RegisterName(container.Name, container);
            }
        }
        /// <summary>
        /// Moves keyboard focus to the browser on the UI thread, re-posting itself through the
        /// dispatcher when called from another thread.
        /// </summary>
        public void SetWebBrowserFocus()
        {
            if (!webWindow.Dispatcher.CheckAccess())
            {
                webWindow.Dispatcher.BeginInvoke((Action)(() =>
                {
                    SetWebBrowserFocus();
                }));
            }
            else
            {
                container.Focus();
            }
        }

        /// <summary>
        /// Attaches handlers and a start address to a browser. When chromiumWebBrowser is given it
        /// becomes the container; otherwise the existing container is reused and placed on the
        /// canvas named strControl.
        /// </summary>
        public void RunChrome(ChromiumWebBrowser? chromiumWebBrowser, string loadUrl = "", string strControl = "", RequestHandler? requestHandler = null, EventHandler<LoadingStateChangedEventArgs>? loadFunc = null)
        {
            try
            {
                if (!webWindow.Dispatcher.CheckAccess())
                {
                    // The re-posted call runs inside its own try block, so failures on the UI
                    // thread still end in the message box below.
                    webWindow.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        RunChrome(chromiumWebBrowser, loadUrl, strControl, requestHandler, loadFunc);
                    }));
                }
                else
                {

                    TryCheckAccount.Clear();
                    if (chromiumWebBrowser != null)
                    {
                        container = chromiumWebBrowser;
                        container.Address = loadUrl;
                    }
                    if (loadFunc != null)
                    {
                        // Each call adds loadFunc again, so calling RunChrome twice on one
                        // container with the same handler makes it fire twice per loading change.
                        container.LoadingStateChanged += loadFunc;
                    }
                    // Every run replaces the JavaScript dialog handler, so alerts, confirms and
                    // prompts are suppressed and unload prompts are accepted.
                    container.JsDialogHandler = new GJsDialogHandler();

                    if (requestHandler != null)
                    {
                        container.RequestHandler = requestHandler;

                    }
                    else
                    {
                        // Keeping the default handler in _GRequestHandler lets other code read the
                        // headers it captures later.
                        _GRequestHandler = new GRequestHandler();
                        container.RequestHandler = _GRequestHandler;
                    }

                    // A supplied browser is assumed to be placed by the caller already; only the
                    // reused container is moved onto the canvas here.
                    if (chromiumWebBrowser == null)
                    {
                        SetGChrome(strControl);
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, including a null container or a missing canvas, is reported only
                // through this message box and is not rethrown.
                Module_Main.ShowMessageBox("", $"작업을 위한 웹브라우저 실행을 실패하였습니다.");
            }
        }


        /// <summary>
        /// Waits delayNum milliseconds and returns false when the wait completes. It returns true
        /// when the browser is gone or disposed, or when the wait is cancelled. A later TaskDelay
        /// call cancels an earlier one, so with two overlapping calls the first returns true and
        /// the second runs its full delay.
        /// </summary>
        public async Task<bool> TaskDelay(int delayNum)
        {
            try
            {
                if (container != null && !container.IsDisposed)
                {
                    // Cancelling before replacing the source is what wakes any delay still waiting
                    // on the old token.
                    TaskManager.Cancel();
                    TaskManager = new CancellationTokenSource();
                    await Task.Delay(delayNum, TaskManager.Token);
                }
                else
                {
                    return true;
                }
            }
            catch
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Answers every file-chooser request with the single path given to the constructor and
        /// reports it as handled, so no dialog is shown.
        /// </summary>
        internal sealed class DialogHandler : IDialogHandler
        {
            public string Path { get; set; }

            public DialogHandler(string setPath)
            {
                Path = setPath;
            }


            public bool OnFileDialog(IWebBrowser chromiumWebBrowser, IBrowser browser, CefFileDialogMode mode, CefFileDialogFlags flags, string title, string defaultFilePath, List<string> acceptFilters, int selectedAcceptFilter, IFileDialogCallback callback)
            {
                // The first argument is the selected filter index, and the list holds the file
                // that is returned to the page.
                callback.Continue(0, new[] { Path }.ToList());
                return true;
            }
        }
        /// <summary>
        /// Observes requests from the browser without changing them and keeps copies of the headers
        /// of certain requests. Each capture replaces the whole collection, so the most recent
        /// matching request wins; until a match, the collections are empty rather than null.
        /// </summary>
        public class GRequestHandler : RequestHandler
        {
            public NameValueCollection? GetBandListHeader { get; set; } = new NameValueCollection();
            /// <summary>
            /// 자동글쓰기 처리 ad_payload
            /// </summary>
            public NameValueCollection? GetBandListTokenHeader { get; set; } = new NameValueCollection();
            /// <summary>
            /// userNo, keyCode 1단계
            /// </summary>
            public NameValueCollection? GetUserNoHeader { get; set; } = new NameValueCollection();
            public NameValueCollection? GetMemberListHeader { get; set; } = new NameValueCollection();
            public NameValueCollection? GetDeleteMemberListHeader { get; set; } = new NameValueCollection();
            public string GetUserNoUrl { get; set; } = string.Empty;
            protected override IResourceRequestHandler? GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
            {
                // Every request URL is written to the debug output, and all three checks below run
                // for every request.
                Debug.WriteLine(request.Url);
                // URL checks use a lowercased copy, so matching ignores letter case; the method
                // comparison is also trimmed and lowercased.
                if (request.Url.ToLower().Contains("https://api.band.us/v2.2.0/get_band_list") && request.Method.ToLower().Trim() == "post" || request.Url.ToLower().Contains("band.us/v2.2.0/get_band_list") && request.Method.ToLower().Trim() == "post")
                {
                    // A request is recorded only when both the akey and md headers are present;
                    // without them, earlier captures are kept.
                    if (request.Headers.AllKeys.Contains("akey") && request.Headers.AllKeys.Contains("md"))
                    {
                        GetBandListHeader = new NameValueCollection();
                        GetBandListHeader.Add("Url", request.Url);
                        GetBandListHeader.Add("User-Agent", request.Headers["User-Agent"]);
                        GetBandListHeader.Add("Content-Type", request.Headers["Content-Type"]);
                        GetBandListHeader.Add("akey", request.Headers["akey"]);
                        GetBandListHeader.Add("md", request.Headers["md"]);

                        GetBandListTokenHeader = new NameValueCollection();
                        // Reads the first post-data element and decodes it with the system default
                        // encoding. A matching request without post data fails here.
                        string adPayload = System.Text.Encoding.Default.GetString(request.PostData.Elements[0].Bytes);
                        GetBandListTokenHeader.Add("ad_payload", adPayload);
                    }
                }
                if (request.Url.ToLower().Contains("https://api.band.us/v2.0.0/get_profile?") && request.Method.ToLower().Trim() == "get")
                {
                    if (request.Headers.AllKeys.Contains("akey") && request.Headers.AllKeys.Contains("md"))
                    {
                        GetUserNoHeader = new NameValueCollection();
                        GetUserNoHeader.Add("Url", request.Url);
                        GetUserNoHeader.Add("User-Agent", request.Headers["User-Agent"]);
                        GetUserNoHeader.Add("akey", request.Headers["akey"]);
                        GetUserNoHeader.Add("md", request.Headers["md"]);
                    }
                }
                if (request.Url.ToLower().Contains("https://api.band.us/v1.0.0/get_virtual_members?") && request.Method.ToLower().Trim() == "get")
                {
                    if (request.Headers.AllKeys.Contains("akey") && request.Headers.AllKeys.Contains("md"))
                    {
                        GetMemberListHeader = new NameValueCollection();
                        GetMemberListHeader.Add("Url", request.Url);
                        GetMemberListHeader.Add("User-Agent", request.Headers["User-Agent"]);
                        GetMemberListHeader.Add("akey", request.Headers["akey"]);
                        GetMemberListHeader.Add("md", request.Headers["md"]);
                    }
                }
                // Returning null leaves the request to CefSharp's default handling, so capturing
                // never alters or blocks traffic.
                return null;
            }
        }
    }
    /// <summary>
    /// Same behavior as the nested handler in GChrome: every file dialog is answered with Path and
    /// marked as handled.
    /// </summary>
    internal sealed class DialogHandler : IDialogHandler
    {
        public string Path { get; set; }

        public DialogHandler(string setPath)
        {
            Path = setPath;
        }


        public bool OnFileDialog(IWebBrowser chromiumWebBrowser, IBrowser browser, CefFileDialogMode mode, CefFileDialogFlags flags, string title, string defaultFilePath, List<string> acceptFilters, int selectedAcceptFilter, IFileDialogCallback callback)
        {
            callback.Continue(0, new[] { Path }.ToList());
            return true;
        }
    }
    /// <summary>
    /// Raises SendCookie once for each cookie visited, so a subscriber can collect all of a
    /// browser's cookies.
    /// </summary>
    public class CookieVisitor : ICookieVisitor
    {
        public event Action<CefSharp.Cookie> SendCookie;

        public bool Visit(CefSharp.Cookie cookie, int count, int total, ref bool deleteCookie)
        {
            // Cookies are only read during the visit; none are deleted.
            deleteCookie = false;

            SendCookie?.Invoke(cookie);

            // Returning true asks CEF to go on to the next cookie until all have been visited.
            return true;
        }

        public void Dispose()
        {
        }
    }

    class GJsDialogHandler : IJsDialogHandler
    {
        /// <summary>
        /// Called when a JS Dialog is closed, you can use this callback to tidy up resources
        /// </summary>
        /// <param name="browserControl">The ChromiumWebBrowser control</param>
        /// <param name="browser">the browser object</param>
        public void OnDialogClosed(IWebBrowser browserControl, IBrowser browser)
        {
        }

        /// <summary>
        /// Called to run a dialog asking the user if they want to leave a page.
        /// </summary>
        /// <param name="browserControl">The ChromiumWebBrowser control</param>
        /// <param name="browser">the browser object</param>
        /// <param name="message">The Dialog message</param>
        /// <param name="isReload">indicates whether the navigation is a reload</param>
        /// <param name="callback">Callback to either Reload or Cancel the request, execute asynchronously using either Continue method.</param>
        /// <returns>return true if the application will use a custom dialog, if you return false the default dialog will be displayed.</returns>
        public bool OnBeforeUnloadDialog(IWebBrowser browserControl, IBrowser browser, string message, bool isReload, IJsDialogCallback callback)
        {
            // Answered at once, so the page is left without a dialog.
            callback.Continue(true);
            return true;
        }

        /// <summary>
        /// Setting suppressMessage and returning false makes CEF drop alert, confirm and prompt
        /// dialogs without showing them, so automation is never blocked waiting on a dialog.
        /// </summary>
        public bool OnJSDialog(IWebBrowser browserControl, IBrowser browser, string originUrl, CefJsDialogType dialogType, string messageText, string defaultPromptText, IJsDialogCallback callback, ref bool suppressMessage)
        {
            suppressMessage = true;

            return false;
        }

        /// <summary>
        /// Called to reset the state of the dialog handler.
        /// </summary>
        /// <param name="browserControl">The ChromiumWebBrowser control</param>
        /// <param name="browser">the browser object</param>
        public void OnResetDialogState(IWebBrowser browserControl, IBrowser browser)
        {
        }
    }


}
