// Stand-in for CefSharp.Wpf.ChromiumWebBrowser (see CefSharp.cs): a plain WPF control that shows
// nothing. Loading an address only records it and raises LoadingStateChanged with IsLoading false
// once the dispatcher is idle, after the caller has subscribed.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Threading;

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : Control, IWebBrowser, IDisposable
    {
        readonly StandInBrowser browser;
        string address;

        public ChromiumWebBrowser()
        {
            browser = new StandInBrowser(this);
        }

        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;

        public IJsDialogHandler JsDialogHandler { get; set; }
        public IRequestHandler RequestHandler { get; set; }
        public IDialogHandler DialogHandler { get; set; }
        public bool IsDisposed { get; private set; }

        public string Address
        {
            get { return address; }
            set { Load(value); }
        }

        /// <summary>
        /// Raises the event once, with IsLoading false, on the WPF dispatcher at idle priority, and
        /// loads nothing. CefSharp navigates and raises it from a CEF thread, true then false.
        /// </summary>
        public void Load(string url)
        {
            address = url;
            Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, (Action)(() =>
            {
                if (!IsDisposed)
                    LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(false));
            }));
        }

        public IBrowser GetBrowser()
        {
            return browser;
        }

        public void Dispose()
        {
            IsDisposed = true;
        }

        class StandInBrowser : IBrowser, IBrowserHost, IFrame
        {
            readonly ChromiumWebBrowser owner;

            public StandInBrowser(ChromiumWebBrowser owner)
            {
                this.owner = owner;
            }

            public string Url { get { return owner.address; } }
            public string Name { get { return string.Empty; } }

            public IBrowserHost GetHost() { return this; }
            public IFrame GetFrame(long identifier) { return this; }
            public List<long> GetFrameIdentifiers() { return new List<long> { 0 }; }

            /// <summary>
            /// Input events are dropped here; CefSharp passes them to the page.
            /// </summary>
            public void SendMouseClickEvent(int x, int y, MouseButtonType mouseButtonType, bool mouseUp, int clickCount, CefEventFlags modifiers) { }
            public void SendKeyEvent(KeyEvent keyEvent) { }

            public Task<JavascriptResponse> EvaluateScriptAsync(string script)
            {
                return Task.FromResult(new JavascriptResponse { Success = false, Message = "no page is rendered by this stand-in" });
            }
        }
    }
}
