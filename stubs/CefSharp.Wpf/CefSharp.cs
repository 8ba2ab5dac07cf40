// Stand-in for the CefSharp library (the embedded Chromium engine), which no package registry
// here serves. It holds only the members SnsPro calls, renders no page and runs no script:
// setting an address raises LoadingStateChanged once, the page source is empty and every script
// answers Success false, so the program's own code runs to its failure branches.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;

namespace CefSharp
{
    public interface IWebBrowser
    {
        IBrowser GetBrowser();
    }

    public interface IBrowser
    {
        IBrowserHost GetHost();
        IFrame GetFrame(long identifier);
        List<long> GetFrameIdentifiers();
    }

    public interface IBrowserHost
    {
        void SendMouseClickEvent(int x, int y, MouseButtonType mouseButtonType, bool mouseUp, int clickCount, CefEventFlags modifiers);
        void SendKeyEvent(KeyEvent keyEvent);
    }

    public interface IFrame
    {
        string Url { get; }
        string Name { get; }
        Task<JavascriptResponse> EvaluateScriptAsync(string script);
    }

    public class JavascriptResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public object Result { get; set; }
    }

    public enum MouseButtonType { Left }

    public enum KeyEventType { KeyDown, KeyUp }

    [Flags]
    public enum CefEventFlags { None = 0, ControlDown = 4, AltDown = 8 }

    public struct KeyEvent
    {
        public KeyEventType Type { get; set; }
        public CefEventFlags Modifiers { get; set; }
        public int WindowsKeyCode { get; set; }
        public bool IsSystemKey { get; set; }
        public bool FocusOnEditableField { get; set; }
    }

    public class Cookie
    {
        public string Domain { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public interface ICookieVisitor : IDisposable
    {
        bool Visit(Cookie cookie, int count, int total, ref bool deleteCookie);
    }

    public interface ICookieManager
    {
        bool DeleteCookies();
        bool VisitAllCookies(ICookieVisitor visitor);
        bool SetCookie(string url, Cookie cookie);
    }

    /// <summary>An in-memory cookie store: what is set can be visited and deleted.</summary>
    public static class Cef
    {
        static readonly CookieManager globalCookieManager = new CookieManager();

        public static ICookieManager GetGlobalCookieManager()
        {
            return globalCookieManager;
        }

        class CookieManager : ICookieManager
        {
            readonly List<Cookie> cookies = new List<Cookie>();

            public bool DeleteCookies()
            {
                lock (cookies)
                    cookies.Clear();
                return true;
            }

            /// <summary>
            /// Visits synchronously on the caller's thread over a snapshot, and a deleteCookie the
            /// visitor sets removes nothing. CefSharp instead visits on a CEF thread and deletes
            /// each cookie so marked.
            /// </summary>
            public bool VisitAllCookies(ICookieVisitor visitor)
            {
                Cookie[] all;
                lock (cookies)
                    all = cookies.ToArray();
                for (int i = 0; i < all.Length; i++)
                {
                    bool delete = false;
                    if (!visitor.Visit(all[i], i, all.Length, ref delete))
                        break;
                }
                visitor.Dispose();
                return true;
            }

            /// <summary>
            /// Stores at once and replaces a cookie by domain and name, without checking url.
            /// CefSharp sets the cookie asynchronously and returns false for an invalid url.
            /// </summary>
            public bool SetCookie(string url, Cookie cookie)
            {
                lock (cookies)
                {
                    cookies.RemoveAll(c => c.Domain == cookie.Domain && c.Name == cookie.Name);
                    cookies.Add(cookie);
                }
                return true;
            }
        }
    }

    public static class WebBrowserExtensions
    {
        public static IFrame GetMainFrame(this IWebBrowser browser)
        {
            return browser.GetBrowser().GetFrame(0);
        }

        public static Task<JavascriptResponse> EvaluateScriptAsync(this IWebBrowser browser, string script)
        {
            return browser.GetMainFrame().EvaluateScriptAsync(script);
        }

        /// <summary>
        /// Always gives an empty string, whereas CefSharp returns the main frame's HTML source.
        /// </summary>
        public static Task<string> GetSourceAsync(this IWebBrowser browser)
        {
            return Task.FromResult(string.Empty);
        }

        /// <summary>
        /// Completes at once with SetCookie's result, whereas in CefSharp the task completes only
        /// when Chromium has stored the cookie.
        /// </summary>
        public static Task<bool> SetCookieAsync(this ICookieManager cookieManager, string url, Cookie cookie)
        {
            return Task.FromResult(cookieManager.SetCookie(url, cookie));
        }
    }

    public class LoadingStateChangedEventArgs : EventArgs
    {
        public LoadingStateChangedEventArgs(bool isLoading)
        {
            IsLoading = isLoading;
        }

        public bool IsLoading { get; }
    }

    public enum CefJsDialogType { Alert }

    public interface IJsDialogCallback : IDisposable
    {
        void Continue(bool success, string userInput = "");
    }

    public interface IJsDialogHandler
    {
        bool OnJSDialog(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, CefJsDialogType dialogType, string messageText, string defaultPromptText, IJsDialogCallback callback, ref bool suppressMessage);
        bool OnBeforeUnloadDialog(IWebBrowser chromiumWebBrowser, IBrowser browser, string messageText, bool isReload, IJsDialogCallback callback);
        void OnResetDialogState(IWebBrowser chromiumWebBrowser, IBrowser browser);
        void OnDialogClosed(IWebBrowser chromiumWebBrowser, IBrowser browser);
    }

    public enum CefFileDialogMode { }

    [Flags]
    public enum CefFileDialogFlags { }

    public interface IFileDialogCallback : IDisposable
    {
        void Continue(int selectedAcceptFilter, List<string> filePaths);
    }

    public interface IDialogHandler
    {
        bool OnFileDialog(IWebBrowser chromiumWebBrowser, IBrowser browser, CefFileDialogMode mode, CefFileDialogFlags flags, string title, string defaultFilePath, List<string> acceptFilters, int selectedAcceptFilter, IFileDialogCallback callback);
    }

    public interface IPostDataElement
    {
        byte[] Bytes { get; }
    }

    public interface IPostData
    {
        IList<IPostDataElement> Elements { get; }
    }

    public interface IRequest
    {
        string Url { get; }
        string Method { get; }
        NameValueCollection Headers { get; }
        IPostData PostData { get; }
    }

    public interface IResourceRequestHandler : IDisposable
    {
    }

    public interface IRequestHandler
    {
        IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling);
    }
}

namespace CefSharp.Handler
{
    public class RequestHandler : IRequestHandler
    {
        IResourceRequestHandler IRequestHandler.GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
        {
            return GetResourceRequestHandler(chromiumWebBrowser, browser, frame, request, isNavigation, isDownload, requestInitiator, ref disableDefaultHandling);
        }

        protected virtual IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
        {
            return null;
        }
    }
}
