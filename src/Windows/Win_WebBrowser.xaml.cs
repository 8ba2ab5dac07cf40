/*
 * Window hosting a CefSharp ChromiumWebBrowser for a band posting worker. Each constructor stores
 * the caller's view model and its ChromeWork or BackChromeWork, builds a GChrome around this
 * window, and points resultLog at the log text block so progress can be written there. The window
 * ends through SendResult, which sets DialogResult for the caller and can raise the global stop
 * flag.
 */
using CefSharp;
using CefSharp.Wpf;
using SnsPro.BandWorkers;
using SnsPro.CefController;
using SnsPro.Helper;
using SnsPro.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace SnsPro.Windows
{
    /// <summary>
    /// Win_WebBrowser.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Win_WebBrowser : Window
    {
        public BandPostWorkViewModel postWorkViewModel;
        public BandBackPostWorkViewModel backPostWorkViewModel;
        public ChromeWork gChromeWorker { get; set; }
        public BackChromeWork gBackChromeWorker { get; set; }
        public GChrome gChrome { get; set; }
        public TextBlock resultLog { get; set; }

        public Win_WebBrowser(BandPostWorkViewModel postView, ChromeWork chromeWorker)
        {
            InitializeComponent();

            postWorkViewModel = postView;
            gChrome = new GChrome(this);
            resultLog = logTextBlock;
            gChromeWorker = chromeWorker;
            Label_Title1.Content = "";
            workFooter.Visibility = Visibility.Visible;
            previewFooter.Visibility = Visibility.Hidden;
        }

        //backchrome
        public Win_WebBrowser(BandBackPostWorkViewModel backPostView, BackChromeWork backChromeWorker, bool isPreview = false)
        {
            InitializeComponent();

            backPostWorkViewModel = backPostView;
            gChrome = new GChrome(this);
            resultLog = logTextBlock;
            gBackChromeWorker = backChromeWorker;

            // In preview mode the window shows a fixed title and swaps the work footer for the
            // preview footer; otherwise it is laid out like the posting constructor, with an empty
            // title and the work footer visible.
            if (isPreview)
            {
                Label_Title1.Content = "게시글 미리보기";
                workFooter.Visibility = Visibility.Hidden;
                previewFooter.Visibility = Visibility.Visible;
            }
            else
            {
                Label_Title1.Content = "";
                workFooter.Visibility = Visibility.Visible;
                previewFooter.Visibility = Visibility.Hidden;
            }

        }

        /// <summary>
        /// A finalizer runs on the garbage collector's thread, so disposing the browser control is
        /// marshalled to the UI thread through DispatcherService.
        /// </summary>
        ~Win_WebBrowser()
        {
            DispatcherService.Invoke(() =>
            {
                ChromeBrowser.Dispose();
                gChrome.TaskManager = null;
            });
        }

        /// <summary>
        /// Setting DialogResult succeeds only on a window opened with ShowDialog, where it also
        /// closes the window and becomes ShowDialog's return value. When workStop is true,
        /// Module_Main.IsWorkStop is set first, so the flag is already raised when the caller
        /// resumes.
        /// </summary>
        public void SendResult(bool boolResult, bool workStop = false)
        {
            try
            {
                if (workStop)
                {
                    Module_Main.IsWorkStop = true;
                }

                this.DialogResult = boolResult;
                this.Close();
                this.Close();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The three Abort calls run in sequence inside one try, so if one throws, the ones after
        /// it are not reached.
        /// </summary>
        public void WorkStop()
        {
            try
            {
                Module_Main.bandWorkThread.Abort();
                Module_Main.loginThread.Abort();
                
                Module_Main.bandBackWorkThread.Abort();
                
            }
            catch (Exception)
            {

            }
           
        }

        public ChromiumWebBrowser GetBrowser()
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(() =>
                {
                    this.GetBrowser();
                });
            }
            return this.ChromeBrowser;
        }

        /// <summary>
        /// The stop button returns false and raises the stop flag; the OK button below returns true
        /// without touching the flag.
        /// </summary>
        private void WorkStopBtn_Click(object sender, RoutedEventArgs e)
        {
            SendResult(false, true);
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            SendResult(true, false);
        }
    }
}
