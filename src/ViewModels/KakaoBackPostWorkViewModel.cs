/*
 * Manages a list of KakaoStory accounts and a list of posts, and writes the checked posts into the
 * checked channels of each checked account through one shared browser worker. Accounts are typed
 * in, read from text or CSV files, or loaded from a JSON object in JsonController keyed by each
 * account's tick. Posts come from a fetch of a feed or channel URL, or from a folder of numbered
 * subfolders, and can be written back to disk in that same layout. Verification, fetching,
 * posting, importing and saving run on threads held in Module_Main, and collection additions and
 * counter updates from those threads go through DispatcherService.Invoke. Progress shows in
 * workLogText, three counters, a progress image with three blocks, and a timestamped log in
 * workResultText.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using SysDiag = System.Diagnostics;
using CefSharp;
using CefSharp.Wpf;
using System.IO;
using System.Windows;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Threading;
using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;
using OpenQA.Selenium.Interactions;
using WinForms = System.Windows.Forms;
using System.Diagnostics;
using SnsPro.Models;
using SnsPro.Utils;
using SnsPro.Helper;
using HtmlAgilityPack;
using System.Collections.ObjectModel;
using SnsPro.Windows;
using Newtonsoft.Json.Linq;
using SnsPro.KakaoWorkers;
using System.Text;

namespace SnsPro.ViewModels
{
    public class KakaoBackPostWorkViewModel : ObservableObject, IPageViewModel
    {
        public string Name
        {
            get
            {
                // The page is identified by this fixed string, so renaming the class does not
                // change the key the main window sees.
                return "KakaoBackPostWorkViewModel";
            }
        }
        MainWindowViewModel mainWindowViewModel;
        /// <summary>
        /// One browser worker serves verification, post fetching and posting. After a call returns
        /// false, the callers here read its errorMsg to choose the log line. Before a job starts,
        /// isUsingImg and isUsingMonitor are copied into it from the checkboxes, and driver is quit
        /// and cleared here after posting or on stop.
        /// </summary>
        public KakaoChromeWork kakaoChromeWorker = null;

        public KakaoBackPostWorkViewModel(MainWindowViewModel main)
        {
            mainWindowViewModel = main;
            // Builds the delay choices as every multiple of 5 from 5 to 60: twelve strings, "5"
            // through "60". Each account later gets its own copy of this list through Clone.
            for (int delay = 1; delay <= 60; delay++)
            {
                if (delay % 5 == 0)
                {
                    workDelayList.Add(delay.ToString());
                }
            }
            // The default "15" is one of those choices. WorkAccountAdd, SelectFile and the import
            // fallback give new accounts whatever workDelay holds at that moment.
            workDelay = "15";
            // LoadWork runs before the browser worker is created. It only reads the JSON store and
            // fills backWorkList, and does not touch the worker.
            LoadWork();
            kakaoChromeWorker = new KakaoChromeWork(this);
        }
        #region [Property] - 속성

        /// <summary>
        /// Posts to publish. ContentFileAdd fills it, ImportChanelPost clears it before a fetch,
        /// and SelDelContent rebuilds it. idx holds each post's 1-based position.
        /// </summary>
        protected ObservableCollection<Post> _postList = new ObservableCollection<Post>();
        public ObservableCollection<Post> postList
        {
            get
            {
                return _postList;
            }
            set
            {
                _postList = value;
                OnPropertyChanged("postList");
            }
        }

        /// <summary>
        /// Accounts in display order. Each carries a tick that is also its key in
        /// JsonController.kakaoWorkJObject, and deletes and edits find the stored entry through
        /// that key.
        /// </summary>
        protected ObservableCollection<KakaoWorkAccount> _backWorkList = new ObservableCollection<KakaoWorkAccount>();
        public ObservableCollection<KakaoWorkAccount> backWorkList
        {
            get
            {
                return _backWorkList;
            }
            set
            {
                _backWorkList = value;
                OnPropertyChanged("backWorkList");
            }
        }

        protected ObservableCollection<string> _workDelayList = new ObservableCollection<string>();
        public ObservableCollection<string> workDelayList
        {
            get
            {
                return _workDelayList;
            }
            set
            {
                _workDelayList = value;
                OnPropertyChanged("workDelayList");
            }
        }

        /// <summary>
        /// Post whose link was last opened. ContentDetail falls back to it when the command passes
        /// no parameter.
        /// </summary>
        protected Post _selectPost = null;
        public Post selectPost
        {
            get
            {
                return _selectPost;
            }
            set
            {
                _selectPost = value;
                OnPropertyChanged("selectPost");
            }
        }

        /// <summary>
        /// Input for WorkAccountAdd, together with accountPwd. Both are cleared after a successful
        /// add and on LogOut.
        /// </summary>
        private string _accountId = "";
        public string accountId
        {
            get
            {
                return _accountId;
            }
            set
            {
                _accountId = value;
                OnPropertyChanged("accountId");
            }
        }

        private string _accountPwd = "";
        public string accountPwd
        {
            get
            {
                return _accountPwd;
            }
            set
            {
                _accountPwd = value;
                OnPropertyChanged("accountPwd");
            }
        }

        /// <summary>
        /// Copied into the worker only when WorkStart runs. Changing it during a run takes effect
        /// on the next start.
        /// </summary>
        private bool _checkedUsingImg = false;
        public bool checkedUsingImg
        {
            get
            {
                return _checkedUsingImg;
            }
            set
            {
                _checkedUsingImg = value;
                RaisePropertyChanged("checkedUsingImg");
            }
        }

        /// <summary>
        /// PostCheckAll copies this value onto every post, so it works as the select-all state of
        /// the post list.
        /// </summary>
        private bool _checkedPostAll = false;
        public bool checkedPostAll
        {
            get
            {
                return _checkedPostAll;
            }
            set
            {
                _checkedPostAll = value;
                RaisePropertyChanged("checkedPostAll");
            }
        }

        /// <summary>
        /// Copied into the worker by both WorkStart and AccountCert. When it is on, AccountCert
        /// shows a warning before verification starts.
        /// </summary>
        private bool _checkedUsingMonitor = false;
        public bool checkedUsingMonitor
        {
            get
            {
                return _checkedUsingMonitor;
            }
            set
            {
                _checkedUsingMonitor = value;
                RaisePropertyChanged("checkedUsingMonitor");
            }
        }

        /// <summary>
        /// KakaoWorkAccountCheckAll copies this value onto every account in backWorkList.
        /// </summary>
        private bool _checkedBackWorkAccountAll = false;
        public bool checkedBackWorkAccountAll
        {
            get
            {
                return _checkedBackWorkAccountAll;
            }
            set
            {
                _checkedBackWorkAccountAll = value;
                RaisePropertyChanged("checkedBackWorkAccountAll");
            }
        }

        /// <summary>
        /// One-line status text. WorkLogModify with no text restores this default and the grey
        /// colour below.
        /// </summary>
        private string _workLogText = "작업 대기 중입니다.";
        public string workLogText
        {
            get
            {
                return _workLogText;
            }
            set
            {
                _workLogText = value;
                OnPropertyChanged("workLogText");
            }
        }

        private string _workLogTextForeground = "#b4b4b4";
        public string workLogTextForeground
        {
            get
            {
                return _workLogTextForeground;
            }
            set
            {
                _workLogTextForeground = value;
                OnPropertyChanged("workLogTextForeground");
            }
        }
        /// <summary>
        /// Three images mark idle (step01), running (step02) and finished (step03).
        /// WorkProgressControl and LogOut choose between them.
        /// </summary>
        private string _workProgressBarSource = "/Resources/Img_process_step01.png";
        public string workProgressBarSource
        {
            get
            {
                return _workProgressBarSource;
            }
            set
            {
                _workProgressBarSource = value;
                RaisePropertyChanged("workProgressBarSource");
            }
        }
        /// <summary>
        /// The three block colours are text. WorkProgressControl sets "White" for the steps reached
        /// and "#61677e" for the rest.
        /// </summary>
        private string _workProgressBarBlock1 = "White";
        public string workProgressBarBlock1
        {
            get
            {
                return _workProgressBarBlock1;
            }
            set
            {
                _workProgressBarBlock1 = value;
                RaisePropertyChanged("workProgressBarBlock1");
            }
        }

        private string _workProgressBarBlock2 = "#61677e";
        public string workProgressBarBlock2
        {
            get
            {
                return _workProgressBarBlock2;
            }
            set
            {
                _workProgressBarBlock2 = value;
                RaisePropertyChanged("workProgressBarBlock2");
            }
        }

        private string _workProgressBarBlock3 = "#61677e";
        public string workProgressBarBlock3
        {
            get
            {
                return _workProgressBarBlock3;
            }
            set
            {
                _workProgressBarBlock3 = value;
                RaisePropertyChanged("workProgressBarBlock3");
            }
        }
        private string _workAccountChanelWidth = "230";
        public string workAccountChanelWidth
        {
            get
            {
                return _workAccountChanelWidth;
            }
            set
            {
                _workAccountChanelWidth = value;
                OnPropertyChanged("workAccountChanelWidth");
            }
        }

        /// <summary>
        /// Holds a visibility name as text, "Hidden" or "Visible". OptionVisiblity flips it.
        /// </summary>
        private string _optionBoxVisible = "Hidden";
        public string optionBoxVisible
        {
            get
            {
                return _optionBoxVisible;
            }
            set
            {
                _optionBoxVisible = value;
                OnPropertyChanged("optionBoxVisible");
            }
        }
        /// <summary>
        /// The three counters, ok, wait and failed, are decimal text and are updated through
        /// int.Parse, so they must always hold an integer string. A success moves one from wait to
        /// ok, and a failure moves one from wait to failed.
        /// </summary>
        private string _postOkStateNum = "0";
        public string postOkStateNum
        {
            get
            {
                return _postOkStateNum;
            }
            set
            {
                _postOkStateNum = value;
                RaisePropertyChanged("postOkStateNum");
            }
        }

        private string _postWaitStateNum = "0";
        public string postWaitStateNum
        {
            get
            {
                return _postWaitStateNum;
            }
            set
            {
                _postWaitStateNum = value;
                RaisePropertyChanged("postWaitStateNum");
            }
        }

        /// <summary>
        /// Id of the account passed to ImportChanelPost. AccountCert fills it with the first
        /// verified id while it is empty, and SelectDelWork clears it when that account is removed.
        /// </summary>
        private string _selectAccount = "";
        public string selectAccount
        {
            get
            {
                return _selectAccount;
            }
            set
            {
                _selectAccount = value;
                OnPropertyChanged("selectAccount");
            }
        }

        /// <summary>
        /// Ids of accounts whose channels were fetched after verification, each added at most once.
        /// These are the choices for selectAccount.
        /// </summary>
        protected ObservableCollection<string> _importAccountList = new ObservableCollection<string>();
        public ObservableCollection<string> importAccountList
        {
            get
            {
                return _importAccountList;
            }
            set
            {
                _importAccountList = value;
                OnPropertyChanged("importAccountList");
            }
        }

        private string _postFailedStateNum = "0";
        public string postFailedStateNum
        {
            get
            {
                return _postFailedStateNum;
            }
            set
            {
                _postFailedStateNum = value;
                RaisePropertyChanged("postFailedStateNum");
            }
        }

        /// <summary>
        /// Default delay in seconds, as text, given to new accounts. Each account then keeps its
        /// own workDelay, and the posting loop sleeps on that value.
        /// </summary>
        private string _workDelay = "";
        public string workDelay
        {
            get
            {
                return _workDelay;
            }
            set
            {
                _workDelay = value;
                OnPropertyChanged("workDelay");
            }
        }

        /// <summary>
        /// Grows through AddLog from every thread. WorkResultSave writes it to the desktop, and
        /// LogOut empties it.
        /// </summary>
        private string _workResultText = "";
        public string workResultText
        {
            get
            {
                return _workResultText;
            }
            set
            {
                _workResultText = value;
                OnPropertyChanged("workResultText");
            }
        }

        /// <summary>
        /// URL typed for ImportChanelPost, which accepts KakaoStory feed addresses and channel
        /// addresses.
        /// </summary>
        private string _selectChanel = "";
        public string selectChanel
        {
            get
            {
                return _selectChanel;
            }
            set
            {
                _selectChanel = value;
                OnPropertyChanged("selectChanel");
            }
        }

        /// <summary>
        /// True while a fetch thread started by ImportChanelPost runs. While it is true and the
        /// thread is alive, the same command stops the fetch.
        /// </summary>
        private bool _isGetPost = false;
        public bool isGetPost
        {
            get
            {
                return _isGetPost;
            }
            set
            {
                _isGetPost = value;
                RaisePropertyChanged("isGetPost");
            }
        }

        /// <summary>
        /// True from the start of a posting run until its thread ends or is stopped. While it is
        /// true and the thread is alive, WorkStart acts as a stop.
        /// </summary>
        private bool _isPostWork = false;
        public bool isPostWork
        {
            get
            {
                return _isPostWork;
            }
            set
            {
                _isPostWork = value;
                RaisePropertyChanged("isPostWork");
            }
        }
        #endregion

        #region [Command] - 커맨드

        /// <summary>
        /// Each command is created on first read and reused, so the view always receives the same
        /// instance. The other commands below follow the same pattern.
        /// </summary>
        private ICommand _DataLocalImportCommand;
        public ICommand DataLocalImportCommand
        {
            get
            {
                if (_DataLocalImportCommand == null)
                {
                    _DataLocalImportCommand = new RelayCommand(param => this.DataLocalImport());
                }
                return _DataLocalImportCommand;
            }
        }

        private ICommand _CheckedBackWorkAccountAllCommand;
        public ICommand CheckedBackWorkAccountAllCommand
        {
            get
            {
                if (_CheckedBackWorkAccountAllCommand == null)
                {
                    _CheckedBackWorkAccountAllCommand = new RelayCommand(param => this.KakaoWorkAccountCheckAll());
                }
                return _CheckedBackWorkAccountAllCommand;
            }
        }

        private ICommand _CheckedPostAllCommand;
        public ICommand CheckedPostAllCommand
        {
            get
            {
                if (_CheckedPostAllCommand == null)
                {
                    _CheckedPostAllCommand = new RelayCommand(param => this.PostCheckAll());
                }
                return _CheckedPostAllCommand;
            }
        }
        private ICommand _WorkResultSaveCommand;
        public ICommand WorkResultSaveCommand
        {
            get
            {
                if (_WorkResultSaveCommand == null)
                {
                    _WorkResultSaveCommand = new RelayCommand(param => this.WorkResultSave());
                }
                return _WorkResultSaveCommand;
            }
        }
        private ICommand _ContentDetailCommand;
        public ICommand ContentDetailCommand
        {
            get
            {
                if (_ContentDetailCommand == null)
                {
                    _ContentDetailCommand = new RelayCommand(param => this.ContentDetail(param));
                }
                return _ContentDetailCommand;
            }
        }

        private ICommand _WorkOptionCommand;
        public ICommand WorkOptionCommand
        {
            get
            {
                if (_WorkOptionCommand == null)
                {
                    // Passes the current visibility, so each press of the option button toggles
                    // the box.
                    _WorkOptionCommand = new RelayCommand(param => this.OptionVisiblity(optionBoxVisible));
                }
                return _WorkOptionCommand;
            }
        }
        #region [Chrome] - 검증, 등록, 채널조회, 게시글조회

        private ICommand _AccountCertCommand;
        public ICommand AccountCertCommand
        {
            get
            {
                if (_AccountCertCommand == null)
                {
                    _AccountCertCommand = new RelayCommand(param => this.AccountCert());
                }
                return _AccountCertCommand;
            }
        }

        private ICommand _AllDelWorkCommand;
        public ICommand AllDelWorkCommand
        {
            get
            {
                if (_AllDelWorkCommand == null)
                {
                    _AllDelWorkCommand = new RelayCommand(param => this.AllDelWork());
                }
                return _AllDelWorkCommand;
            }
        }

        private ICommand _SelectDelWorkCommand;
        public ICommand SelectDelWorkCommand
        {
            get
            {
                if (_SelectDelWorkCommand == null)
                {
                    _SelectDelWorkCommand = new RelayCommand(param => this.SelectDelWork());
                }
                return _SelectDelWorkCommand;
            }
        }

        private ICommand _ImportAccountCommand;
        public ICommand ImportAccountCommand
        {
            get
            {
                if (_ImportAccountCommand == null)
                {
                    _ImportAccountCommand = new RelayCommand(param => this.ImportAccountChecker());
                }
                return _ImportAccountCommand;
            }
        }
        private ICommand _WorkAccountAddCommand;
        public ICommand WorkAccountAddCommand
        {
            get
            {
                if (_WorkAccountAddCommand == null)
                {
                    _WorkAccountAddCommand = new RelayCommand(param => this.WorkAccountAdd());
                }
                return _WorkAccountAddCommand;
            }
        }

        private ICommand _SelectFileCommand;
        public ICommand SelectFileCommand
        {
            get
            {
                if (_SelectFileCommand == null)
                {
                    _SelectFileCommand = new RelayCommand(param => this.SelectFile());
                }
                return _SelectFileCommand;
            }
        }

        private ICommand _SelectDelContentCommand;
        public ICommand SelectDelContentCommand
        {
            get
            {
                if (_SelectDelContentCommand == null)
                {
                    _SelectDelContentCommand = new RelayCommand(param => this.SelDelContent());
                }
                return _SelectDelContentCommand;
            }
        }

        private ICommand _DataLocalSaveCommand;
        public ICommand DataLocalSaveCommand
        {
            get
            {
                if (_DataLocalSaveCommand == null)
                {
                    _DataLocalSaveCommand = new RelayCommand(param => this.DataLocalSave());
                }
                return _DataLocalSaveCommand;
            }
        }
        private ICommand _PostDataLocalSaveCommand;
        public ICommand PostDataLocalSaveCommand
        {
            get
            {
                if (_PostDataLocalSaveCommand == null)
                {
                    _PostDataLocalSaveCommand = new RelayCommand(param => this.PostDataLocalSave());
                }
                return _PostDataLocalSaveCommand;
            }
        }

        private ICommand _SelectContentFileCommand;
        public ICommand SelectContentFileCommand
        {
            get
            {
                if (_SelectContentFileCommand == null)
                {
                    _SelectContentFileCommand = new RelayCommand(param => this.ContentFileAdd());
                }
                return _SelectContentFileCommand;
            }
        }

        private ICommand _ImportChanelPostCommand;
        public ICommand ImportChanelPostCommand
        {
            get
            {
                if (_ImportChanelPostCommand == null)
                {
                    _ImportChanelPostCommand = new RelayCommand(param => this.ImportChanelPost());
                }
                return _ImportChanelPostCommand;
            }
        }
        private ICommand _OptionBoxCloseCommand;
        public ICommand OptionBoxCloseCommand
        {
            get
            {
                if (_OptionBoxCloseCommand == null)
                {
                    // Passes "Visible", so OptionVisiblity always takes its hiding branch and the
                    // box closes.
                    _OptionBoxCloseCommand = new RelayCommand(param => this.OptionVisiblity("Visible"));
                }
                return _OptionBoxCloseCommand;
            }
        }
        private ICommand _SelectedChannelListCommand;
        public ICommand SelectedChannelListCommand
        {
            get
            {
                if (_SelectedChannelListCommand == null)
                {
                    _SelectedChannelListCommand = new RelayCommand(param => this.SelectedChannelList(param));
                }
                return _SelectedChannelListCommand;
            }
        }

        private ICommand _WorkStartCommand;
        public ICommand WorkStartCommand
        {
            get
            {
                if (_WorkStartCommand == null)
                {
                    _WorkStartCommand = new RelayCommand(param => this.WorkStart());
                }
                return _WorkStartCommand;
            }
        }
        /// <summary>
        /// View model of the channel dialog, replaced each time SelectedChannelList opens the
        /// dialog.
        /// </summary>
        public Win_ChannelListBoxViewModel _win_ChanelListBox;
        /// <summary>
        /// Routes a message box through DispatcherService.Invoke, so worker threads can use it as
        /// well as the UI thread.
        /// </summary>
        public void UsingDispatcherMessage(string msg)
        {
            DispatcherService.Invoke(() =>
            {
                Module_Main.ShowMessageBox("", msg);
            });
        }

        /// <summary>
        /// Starts a posting run, or stops the running one. The start path checks in order that
        /// accounts exist, at least one is checked, every checked account has a checked channel,
        /// posts exist and at least one post is checked. Any miss shows a message and returns. It
        /// then copies the options into the worker and runs the accounts on kakaoBackWorkThread.
        /// </summary>
        public void WorkStart()
        {
            // Refuses to run while verification is reported busy, and in the next check while a
            // post fetch is reported busy.
            if (Module_Main.IsKakaoAccountCert())
            {
                return;
            }

            if (Module_Main.IsKakaoGetPost())
            {
                return;
            }

            // Pressed again during a run, this branch turns the start command into a stop command.
            if (isPostWork && Module_Main.kakaoBackWorkThread != null && Module_Main.kakaoBackWorkThread.IsAlive)
            {
                DispatcherService.Invoke(() =>
                {
                    Module_Main.ShowQuestionBox("", "게시글 등록 작업을 정지하시겠습니까?");
                    if (!Module_Main.IsYesNo)
                        return;
                    AddLog("게시글 등록 작업정지");
                    WorkLogModify();
                    WorkProgressControl("");
                });
                // The answer is read again here because the return inside the lambda leaves only
                // the lambda, not WorkStart.
                if (!Module_Main.IsYesNo)
                    return;
                // Abort ends the thread in the middle of a post. The browser session is therefore
                // quit here, and the account that was being worked is marked failed.
                Module_Main.kakaoBackWorkThread.Abort();
                kakaoChromeWorker.driver?.Quit();
                kakaoChromeWorker.driver = null;
                kakaoChromeWorker.mainKakaoWorkAccount.displayWorkAccountState = "작업 실패";
                DispatcherService.Invoke(() =>
                {
                    // Every post still waiting counts as failed. With wait 4 and failed 1, failed
                    // becomes 5 and wait becomes 0.
                    postFailedStateNum = (int.Parse(postFailedStateNum) + int.Parse(postWaitStateNum)).ToString();
                    postWaitStateNum = "0";
                });
                isPostWork = false;
                return;
            }

            // A file import or fetch still running changes backWorkList or postList, which the
            // posting thread walks, so the start waits for them.
            if (Module_Main.fileThread != null && Module_Main.fileThread.IsAlive)
            {
                Module_Main.ShowMessageBox("", "PC에 저장된 작업데이터를 가져오는 중입니다. 완료 후 시작해주세요.");
                return;
            }

            if (Module_Main.kakaoGetPostThread != null && Module_Main.kakaoGetPostThread.IsAlive)
            {
                Module_Main.ShowMessageBox("", "카카오스토리 게시글을 가져오는 중입니다. 완료 후 시작해주세요.");
                return;
            }

            // Exceptions thrown while checking the selection are only written to debug output, and
            // execution continues with the post checks.
            try
            {
                #region 채널 선택 예외처리
                if (backWorkList.Count == 0)
                {
                    UsingDispatcherMessage("작업할 계정을 추가해주세요.");
                    return;
                }
                var workList = new List<KakaoWorkAccount>();
                foreach (var work in backWorkList)
                {
                    if (!work.isChecked)
                        continue;
                    workList.Add(work);
                }

                if (workList.Count() == 0)
                {
                    UsingDispatcherMessage("작업할 계정을 선택해주세요.");
                    return;
                }
                var cnt = 0;
                foreach (var work in workList)
                {
                    var isChanelSelect = false;
                    foreach (var chanel in work.workAccountChanelList)
                    {
                        if (chanel.isChecked)
                        {
                            isChanelSelect = true;
                            cnt++;
                        }
                    }
                    // One checked account with no checked channel stops the whole start, even if
                    // other accounts are ready.
                    if (!isChanelSelect)
                    {
                        UsingDispatcherMessage("작업할 채널을 선택해주세요.");
                        return;
                    }
                }
                #endregion
            }
            catch (System.Exception ex)
            {
                Debug.WriteLine("exception :: " + ex.ToString());
            }

            if (postList.Count == 0)
            {
                UsingDispatcherMessage("작업할 게시글을 추가해주세요.");
                return;
            }

            // Only the count of this filtered copy is used below. It becomes the total in "n /
            // total" and the starting wait counter for each channel.
            var postCheckList = postList.Where(post => post.isChecked).Clone();

            if (postCheckList.Count() == 0)
            {
                UsingDispatcherMessage("작업할 게시글을 선택해주세요.");
                return;
            }
            // The checkbox values are copied once, so changing them during a run has no effect
            // until the next start.
            kakaoChromeWorker.isUsingImg = checkedUsingImg;
            kakaoChromeWorker.isUsingMonitor = checkedUsingMonitor;

            // Clears Module_Main's stop flag before the thread starts.
            Module_Main.IsWorkStop = false;

            isPostWork = true;
            WorkProgressControl("ing");
            // The thread walks backWorkList itself and checks isChecked again, so accounts are
            // worked in list order. An unverified account, or one with no channels, ends the
            // entire run rather than only that account, and resets the progress display.
            Module_Main.kakaoBackWorkThread = new Thread(() =>
            {
                foreach (KakaoWorkAccount workAccount in backWorkList)
                {
                    if (!workAccount.isChecked)
                        continue;
                    if (!workAccount.isCert)
                    {
                        UsingDispatcherMessage("[ " + workAccount.workAccountId + " ]계정을 검증해주세요.");
                        isPostWork = false;
                        WorkProgressControl("");
                        return;
                    }

                    if (workAccount.workAccountChanelList.Count == 0)
                    {
                        UsingDispatcherMessage("[ " + workAccount.workAccountId + " ]계정을 작업가능한 채널이 없습니다.");
                        isPostWork = false;
                        WorkProgressControl("");
                        return;
                    }
                    // Each account gets its own Clone of the full post list. WorkFilter skips
                    // posts whose isChecked is false, so the flags in this copy decide what is
                    // written.
                    var workPostList = postList.ToList().Clone<List<Post>>();
                    WorkLogModify("[ " + workAccount.workAccountId + " ]계정 작업 시작합니다.");
                    AddLog("[ " + workAccount.workAccountId + " ]계정 작업 시작합니다.");
                    WorkFilter(workAccount, workPostList, postCheckList.Count());
                    // After WorkFilter returns, the account is marked done and the status resets
                    // to idle. The log names workAccountChanel, which is the last checked channel
                    // that WorkFilter set.
                    workAccount.displayWorkAccountState = "작업완료";
                    WorkStateStop("");
                    AddLog("[ " + workAccount.workAccountId + " ]계정 [ " + workAccount.workAccountChanel.name + " ]채널 작업완료");
                }
                isPostWork = false;
                AddLog("작업 완료");
                WorkProgressControl("end");
            });
            // As a background thread it does not keep the process alive when the window closes.
            Module_Main.kakaoBackWorkThread.SetApartmentState(ApartmentState.STA);
            Module_Main.kakaoBackWorkThread.IsBackground = true;
            Module_Main.kakaoBackWorkThread.Start();
        }
        /// <summary>
        /// Downloads a post image from webUrl into a "files" folder under the startup path and
        /// returns the result of the download. Both the full path and the name are written to the
        /// PostImage before the download, so they are set even when it fails. The name is
        /// DateTime.Now.Ticks followed by ".jpg".
        /// </summary>
        public bool DownloadImage(PostImage postImg)
        {
            var dirInfo = new System.IO.DirectoryInfo(Module_Main.startupPath + "\\files");
            if (!dirInfo.Exists)
            {
                dirInfo.Create();
            }

            var fileName = DateTime.Now.Ticks.ToString();
            // The path is built from the string form of dirInfo, which is the path it was created
            // from.
            postImg.fileFullPath = dirInfo + "\\" + fileName + ".jpg";
            postImg.fileName = fileName + ".jpg";
            return Helper.WebController.DownloadRemoteImageFile(postImg.webUrl, postImg.fileFullPath);
        }
        /// <summary>
        /// Writes every checked post in workPostList to each checked channel of workAccount, one
        /// post at a time with the account's delay after each. workPostCnt is the number of checked
        /// posts. Example: 3 checked posts and 2 checked channels give six writes. For each channel
        /// the wait counter is set to 3 and falls to 0, while ok plus failed rises by 3 and the
        /// account state shows 1/3, 2/3, 3/3.
        /// </summary>
        public void WorkFilter(KakaoWorkAccount workAccount, List<Post> workPostList, int workPostCnt)
        {
            foreach (Chanel chanel in workAccount.workAccountChanelList)
            {
                if (!chanel.isChecked)
                    continue;
                // The channel in use reaches the write calls on workAccount.workAccountChanel, and
                // every log line below reads its name from there.
                workAccount.workAccountChanel = chanel;
                // The position restarts at 1 for each channel, because each channel gets the full
                // set of posts.
                int index = 1;
                DispatcherService.Invoke(() =>
                {
                    // The wait counter is assigned, not added to, at the start of each channel, so
                    // it always begins at the number of checked posts.
                    postWaitStateNum = workPostCnt.ToString();
                });
                foreach (Post workPost in workPostList)
                {
                    if (!workPost.isChecked)
                        continue;

                    // Images that have no local path yet are downloaded before the write. Images
                    // read from a folder by ContentFileAdd already have a path and are left as
                    // they are.
                    if (workPost.postImageList.Count > 0)
                    {
                        foreach (PostImage postImage in workPost.postImageList)
                        {
                            if (!postImage.fileFullPath.Equals(string.Empty))
                                continue;
                            AddLog("작업에 사용될 이미지를 다운 중 입니다.");
                            DownloadImage(postImage);
                        }
                    }
                    // Shown on the account row as position over total, for example "2/3".
                    workAccount.displayWorkAccountState = index.ToString() + "/" + workPostCnt;
                    AddLog("[ " + workAccount.workAccountId + " ]계정 [ " + workAccount.workAccountChanel.name + " ]채널 " + index + " / " + workPostCnt + " 작업중");
                    WorkLogModify("[ " + workAccount.workAccountId + " ]계정 [ " + workAccount.workAccountChanel.name + " ]채널 " + index + " / " + workPostCnt + " 작업중");
                    if (kakaoChromeWorker.isUsingMonitor == false)
                    {
                        AddLog("사용되는 이미지가 많을 경우 작업에 시간이 소요될 수 있습니다.");
                    }
                    // Only the channel named exactly "내 피드" goes through the feed writer, and any
                    // other name goes through the channel writer. Both branches then update the
                    // counters, log and wait in the same way.
                    if (workAccount.workAccountChanel.name.Equals("내 피드"))
                    {
                        if (kakaoChromeWorker.KakaoWriteInMyFeed(workAccount, workPost))
                        {
                            AddLog("[ " + workAccount.workAccountId + " ]계정 [ " + workAccount.workAccountChanel.name + " ]채널 " + index + " / " + workPostCnt + " 작업성공");
                            WorkLogModify("[ " + workAccount.workAccountId + " ]계정 [ " + workAccount.workAccountChanel.name + " ]채널 " + index + " / " + workPostCnt + " 작업성공");
                            DispatcherService.Invoke(() =>
                            {
                                postWaitStateNum = (int.Parse(postWaitStateNum) - 1).ToString();
                                postOkStateNum = (int.Parse(postOkStateNum) + 1).ToString();
                            });

                        }
                        else
                        {
                            // When the worker left an error text, that text is logged in place of
                            // the generic failure line. The status line shows the generic failure
                            // text either way.
                            if (!kakaoChromeWorker.errorMsg.Equals(string.Empty))
                            {
                                AddLog(kakaoChromeWorker.errorMsg);
                                WorkLogModify("[ " + workAccount.workAccountId + " ]계정 [ " + workAccount.workAccountChanel.name + " ]채널 " + index + " / " + workPostCnt + " 작업실패");
                            }
                            else
                            {
                                AddLog("[ " + workAccount.workAccountId + " ]계정 [ " + workAccount.workAccountChanel.name + " ]채널 " + index + " / " + workPostCnt + " 작업실패");
                                WorkLogModify("[ " + workAccount.workAccountId + " ]계정 [ " + workAccount.workAccountChanel.name + " ]채널 " + index + " / " + workPostCnt + " 작업실패");
                            }
                            DispatcherService.Invoke(() =>
                            {
                                postWaitStateNum = (int.Parse(postWaitStateNum) - 1).ToString();
                                postFailedStateNum = (int.Parse(postFailedStateNum) + 1).ToString();
                            });
                        }
                        AddLog("작업 딜레이 [ " + workAccount.workDelay + " ] 초 후 다음 글 작성");
                        WorkLogModify("작업 딜레이 [ " + workAccount.workDelay + " ] 초 후 다음 글 작성");
                        // Sleeps workAccount.workDelay seconds, so "15" waits 15000 ms. The wait
                        // follows every post, the last one included, and the delay must be integer
                        // text for int.Parse.
                        Thread.Sleep((int.Parse(workAccount.workDelay)) * 1000);
                    }
                    else
                    {
                        if (kakaoChromeWorker.KakaoWriteInChannel(workAccount, workPost))
                        {
                            AddLog("[ " + workAccount.workAccountId + " ]계정 [ " + workAccount.workAccountChanel.name + " ]채널 " + index + " / " + workPostCnt + " 작업성공");
                            WorkLogModify("[ " + workAccount.workAccountId + " ]계정 [ " + workAccount.workAccountChanel.name + " ]채널 " + index + " / " + workPostCnt + " 작업성공");
                            DispatcherService.Invoke(() =>
                            {
                                postWaitStateNum = (int.Parse(postWaitStateNum) - 1).ToString();
                                postOkStateNum = (int.Parse(postOkStateNum) + 1).ToString();
                            });

                        }
                        else
                        {
                            if (!kakaoChromeWorker.errorMsg.Equals(string.Empty))
                            {
                                AddLog(kakaoChromeWorker.errorMsg);
                                WorkLogModify("[ " + workAccount.workAccountId + " ]계정 [ " + workAccount.workAccountChanel.name + " ]채널 " + index + " / " + workPostCnt + " 작업실패");
                            }
                            else
                            {
                                AddLog("[ " + workAccount.workAccountId + " ]계정 [ " + workAccount.workAccountChanel.name + " ]채널 " + index + " / " + workPostCnt + " 작업실패");
                                WorkLogModify("[ " + workAccount.workAccountId + " ]계정 [ " + workAccount.workAccountChanel.name + " ]채널 " + index + " / " + workPostCnt + " 작업실패");
                            }
                            DispatcherService.Invoke(() =>
                            {
                                postWaitStateNum = (int.Parse(postWaitStateNum) - 1).ToString();
                                postFailedStateNum = (int.Parse(postFailedStateNum) + 1).ToString();
                            });
                        }
                        AddLog("작업 딜레이 [ " + workAccount.workDelay + " ] 초 후 다음 글 작성");
                        WorkLogModify("작업 딜레이 [ " + workAccount.workDelay + " ] 초 후 다음 글 작성");
                        Thread.Sleep((int.Parse(workAccount.workDelay)) * 1000);
                    }
                    index++;
                }
            }
            // The browser session is closed once per account, after all of its channels, and the
            // field is cleared.
            kakaoChromeWorker.driver?.Quit();
            kakaoChromeWorker.driver = null;
        }

        /// <summary>
        /// Opens the channel-choice dialog for the account passed from its row. Only a verified
        /// account with at least one channel gets the dialog, and only when Module_Main holds no
        /// dialog already. ShowDialog blocks until the dialog closes.
        /// </summary>
        public void SelectedChannelList(object p)
        {
            if (Module_Main.IsBandBackWorking())
            {
                return;
            }
            KakaoWorkAccount kakaoWorkAccount = null;
            if (p != null)
            {
                kakaoWorkAccount = p as KakaoWorkAccount;
            }
            if (kakaoWorkAccount == null)
            {
                Module_Main.ShowMessageBox("", "해당 계정의 채널 목록을 가져올 수 없습니다.");
                return;
            }

            if (kakaoWorkAccount.isCert == false)
            {
                Module_Main.ShowMessageBox("", "계정 검증 후 채널 목록을 가져올 수 있습니다.");
                return;
            }

            if (kakaoWorkAccount.workAccountChanelList.Count == 0)
            {
                Module_Main.ShowMessageBox("", "해당 계정은 개설된 채널 목록이 없습니다. 채널 개설 후 진행 해주세요.");
                return;
            }

            if (Module_Main._setChanelListWindow == null)
            {
                Win_ChannelListBox settingWindow = new Win_ChannelListBox();
                Module_Main._setChanelListWindow = settingWindow;
                _win_ChanelListBox = new Win_ChannelListBoxViewModel(this, kakaoWorkAccount);
                Module_Main._setChanelListWindow.DataContext = _win_ChanelListBox;
                Module_Main._setChanelListWindow.Owner = Module_Main._mainWindow;
                Module_Main._setChanelListWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                Module_Main._setChanelListWindow.ShowDialog();
            }
        }

        /// <summary>
        /// Reads back a file in the id,password,delay form that Save writes, and appends the new
        /// accounts to the list and the JSON store. It runs on Module_Main.fileThread, and this
        /// entry point and SelectFile both refuse to start while that thread is alive.
        /// </summary>
        public void DataLocalImport()
        {
            if (Module_Main.IsBandBackWorking())
            {
                return;
            }
            if (Module_Main.fileThread != null && Module_Main.fileThread.IsAlive)
            {
                Module_Main.ShowMessageBox("", "파일을 불러오는 중입니다. 잠시 후 시도해주세요.");
                return;
            }
            Module_Main.fileThread = new Thread(() =>
            {
                var lines = Module_Main.OpenFile("파일이 열려있거나 파일형식이 맞지 않습니다.", true);
                if (lines == null || lines.Count == 0)
                {
                    return;
                }
                foreach (string tempLine in lines)
                {
                    //txt 파일 한 줄씩 읽음
                    var line = tempLine;
                    if (!line.Contains(","))
                    {
                        continue;
                    }

                    // A line needs at least three comma-separated fields, and shorter lines are
                    // skipped without a message. Fields after the third are ignored.
                    if (line.Split(',').Length < 3)
                    {
                        continue;
                    }

                    var workAccountId = line.Split(',')[0];
                    var workAccountPwd = line.Split(',')[1];
                    // A delay that is not a number takes the current setting, as the text import does.
                    var workDelay = int.TryParse(line.Split(',')[2], out _) ? line.Split(',')[2] : this.workDelay;

                    // An id already in the list is skipped. The comparison is exact and
                    // case-sensitive, so importing the same file twice adds nothing the second
                    // time.
                    if (backWorkList.Count > 0)
                    {
                        var isExist = false;
                        foreach (var back in backWorkList)
                        {
                            if (back.workAccountId.Equals(workAccountId))
                            {
                                isExist = true;
                                break;
                            }
                        }
                        if (isExist)
                        {
                            continue;
                        }
                    }
                    var workAccount = new KakaoWorkAccount();
                    // The list grows by one per line, so lines read within one clock tick still
                    // get different keys.
                    workAccount.tick = (DateTime.Now.Ticks + backWorkList.Count).ToString();
                    // idx continues the 1-based numbering from the current list length.
                    workAccount.idx = (backWorkList.Count + 1).ToString();
                    workAccount.workAccountId = workAccountId;
                    workAccount.workAccountPwd = workAccountPwd;
                    workAccount.workDelayList = workDelayList.Clone<ObservableCollection<string>>();
                    workAccount.workDelay = workDelay;
                    // The entry is stored before the row appears, and KakaoWorkAccountJsonSave
                    // saves the whole store once for each accepted line.
                    KakaoWorkAccountJsonSave(workAccount);
                    // The collection is bound to the view, so the add is sent to the UI thread.
                    DispatcherService.Invoke(() =>
                    {
                        backWorkList.Add(workAccount);
                    });
                }
                // This log line is written even when every line was skipped.
                AddLog("작업 데이터 불러오기 완료하였습니다.");
            });
            Module_Main.fileThread.ApartmentState = ApartmentState.STA;
            Module_Main.fileThread.IsBackground = true;
            Module_Main.fileThread.Start();
        }

        public void KakaoWorkAccountCheckAll()
        {
            foreach (KakaoWorkAccount work in backWorkList)
            {
                work.isChecked = checkedBackWorkAccountAll;
            }
        }

        public void PostCheckAll()
        {
            foreach (Post post in postList)
            {
                post.isChecked = checkedPostAll;
            }
        }

        /// <summary>
        /// Appends the log text to a file on the desktop whose name includes the time to the
        /// minute. Saving twice within one minute appends to the same file, and a later save
        /// creates another file. Any failure shows the exception text.
        /// </summary>
        public void WorkResultSave()
        {
            if (workResultText.Equals(string.Empty))
            {
                Module_Main.ShowMessageBox("", "저장할 로그내역이 없습니다.");
                return;
            }

            try
            {
                string fileName = "[ SNS등록기PRO_카스_백업탭_" + DateTime.Now.ToString("yyyyMMddhhmm") + " ] 로그내역.txt";
                var filePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), fileName);
                StreamWriter sw = File.AppendText(filePath);
                sw.WriteLine(workResultText);
                sw.Close();
                Module_Main.ShowMessageBox("", "바탕화면에 로그가 저장되었습니다.");
            }
            catch (Exception ex)
            {
                Module_Main.ShowMessageBox("", "로그내역 저장 중 예외상황 발생하여 저장 실패되었습니다. :: " + ex.ToString());
                return;
            }
        }

        /// <summary>
        /// Opens the link of the post passed from its row in the system's default handler. Without
        /// a parameter it uses the post opened last time.
        /// </summary>
        public void ContentDetail(object p)
        {
            if (Module_Main.IsKakaoBackWorking())
            {
                return;
            }
            if (p != null)
            {
                selectPost = p as Post;
            }

            if (selectPost == null)
            {
                Module_Main.ShowMessageBox("", "해당 게시글을 읽어올 수 없습니다.");
                return;
            }
            try
            {
                Uri linkUri;
                // Only an absolute http or https link reaches Process.Start. Anything else, an
                // empty or relative path included, gets the failure message.
                if (!Uri.TryCreate(selectPost.postLinkPath, UriKind.Absolute, out linkUri)
                    || (linkUri.Scheme != Uri.UriSchemeHttp && linkUri.Scheme != Uri.UriSchemeHttps))
                {
                    Module_Main.ShowMessageBox("", "해당 게시글에 접근 실패하였습니다.");
                    return;
                }
                Process.Start(linkUri.AbsoluteUri);
            }
            catch
            {
                Module_Main.ShowMessageBox("", "해당 게시글에 접근 실패하였습니다.");
            }
        }

        /// <summary>
        /// Toggles the option box. Opening it is refused while the Module_Main check reports a job
        /// running, but closing it is always allowed.
        /// </summary>
        public void OptionVisiblity(string visiblity)
        {
            if (visiblity.Equals("Hidden"))
            {
                if (Module_Main.IsBandBackWorking())
                {
                    return;
                }
                optionBoxVisible = "Visible";
            }
            else
            {
                optionBoxVisible = "Hidden";
            }
        }
        #region [작업]로그인 체크
        /// <summary>
        /// Verifies each checked account in list order on kakaoAccountCertThread, one second apart.
        /// On success the account is marked verified, its stored entry is rewritten and its
        /// channels are fetched, and the id then joins importAccountList. A failed verification
        /// marks the account unverified, and the loop moves on to the next account.
        /// </summary>
        public void AccountCert()
        {
            if (Module_Main.IsKakaoAccountCert())
            {
                return;
            }

            if (Module_Main.IsKakaoGetPost())
            {
                return;
            }

            if (Module_Main.IsKakaoBackWorking())
            {
                return;
            }

            if (backWorkList.Count == 0)
            {
                Module_Main.ShowMessageBox("", "검증할 계정을 추가해주세요.");
                return;
            }
            // Only the count of checked accounts is used here, to refuse a run with nothing
            // selected.
            var kakaoList = backWorkList.Where(work => work.isChecked).Clone();
            if (kakaoList.Count() == 0)
            {
                Module_Main.ShowMessageBox("", "검증할 계정을 선택해주세요.");
                return;
            }
            kakaoChromeWorker.isUsingMonitor = checkedUsingMonitor;
            if (kakaoChromeWorker.isUsingMonitor)
            {
                // The warning appears only when the browser is shown on screen.
                Module_Main.ShowMessageBox(null, "검증을 시작합니다. \n※주의 크롬창 내부에서는 절때 어떠한 조작도 하시면 안됩니다.");
            }
            Module_Main.kakaoAccountCertThread = new Thread(() =>
            {
                Module_Main.IsWorkStop = false;
                foreach (KakaoWorkAccount workAccount in backWorkList)
                {
                    if (!workAccount.isChecked)
                        continue;

                    AddLog("[ " + workAccount.workAccountId + " ]계정 검증 진행합니다.");
                    WorkLogModify("[ " + workAccount.workAccountId + " ]계정 검증 중");
                    if (kakaoChromeWorker.KakaoWorkAccountCert(workAccount))
                    {
                        workAccount.isCert = true;
                        AddLog("[ " + workAccount.workAccountId + " ]계정 검증 성공하였습니다.");
                        // The stored fields are rewritten before the channel fetch, so a failed
                        // fetch still leaves the entry saved.
                        KakaoWorkAccountJsonEdit(workAccount);
                        AddLog("[ " + workAccount.workAccountId + " ]계정의 채널을 조회합니다.");
                        WorkLogModify("[ " + workAccount.workAccountId + " ]계정 채널 조회 중");
                        // SetChannels receives no account. The count below is read from
                        // workAccount right after it returns.
                        if (kakaoChromeWorker.SetChannels())
                        {
                            // The count is shown as text; for example, three channels give "3".
                            workAccount.workAccountChanelCount = workAccount.workAccountChanelList.Count.ToString();
                            workAccount.displayChanel = "채널을 선택해주세요.";
                            // The list is read here but changed only on the UI thread. The first
                            // verified id becomes selectAccount while none is chosen.
                            if (!importAccountList.Contains(workAccount.workAccountId))
                            {
                                DispatcherService.Invoke(() =>
                               {
                                   importAccountList.Add(workAccount.workAccountId);
                                   if (selectAccount.Equals(string.Empty))
                                   {
                                       selectAccount = workAccount.workAccountId;
                                   }
                               });

                            }
                            AddLog("[ " + workAccount.workAccountId + " ]채널 조회 성공하였습니다.");
                            WorkLogModify("[ " + workAccount.workAccountId + " ]계정 채널 조회 성공");
                        }
                        else
                        {
                            if (!kakaoChromeWorker.errorMsg.Equals(string.Empty))
                            {
                                AddLog(kakaoChromeWorker.errorMsg);
                                WorkLogModify("[ " + workAccount.workAccountId + " ]계정 채널 조회 실패");
                            }
                            else
                            {
                                AddLog("[ " + workAccount.workAccountId + " ]채널 조회 실패하였습니다.");
                                WorkLogModify("[ " + workAccount.workAccountId + " ]계정 채널 조회 실패");
                            }
                        }
                    }
                    else
                    {
                        workAccount.isCert = false;
                        if (!kakaoChromeWorker.errorMsg.Equals(string.Empty))
                        {
                            AddLog(kakaoChromeWorker.errorMsg);
                            WorkLogModify("[ " + workAccount.workAccountId + " ]계정 검증 실패");
                        }
                        else
                        {
                            AddLog("[ " + workAccount.workAccountId + " ]계정 검증 실패하였습니다.");
                            WorkLogModify("[ " + workAccount.workAccountId + " ]계정 검증 실패");
                        }
                    }
                    // One second passes between accounts, including after the last one.
                    Thread.Sleep(1000);
                }
                WorkStateStop("");
            });
            Module_Main.kakaoAccountCertThread.SetApartmentState(ApartmentState.STA);
            Module_Main.kakaoAccountCertThread.IsBackground = true;
            Module_Main.kakaoAccountCertThread.Start();
        }
        #endregion
        /// <summary>
        /// Maps a job result to the status line. The four known values show stop or done texts, and
        /// any other value, "" included, resets the status to idle.
        /// </summary>
        public void WorkStateStop(string type)
        {
            if (type.Equals("stop"))
            {
                WorkLogModify("작업 정지");
            }
            else if (type.Equals("success"))
            {
                WorkLogModify("작업 완료");
            }
            else if (type.Equals("certStop"))
            {
                WorkLogModify("검증 작업 정지");
            }
            else if (type.Equals("certSuccess"))
            {
                WorkLogModify("검증 작업 완료");
            }
            else
            {
                WorkLogModify();
            }
        }
        #region [채널 게시글 가져오기]
        /// <summary>
        /// Fetches posts from a feed or channel URL into postList on kakaoGetPostThread, or stops a
        /// fetch that is already running. Before starting it accepts only URLs under three
        /// KakaoStory prefixes and clears the current posts.
        /// </summary>
        public void ImportChanelPost()
        {
            if (Module_Main.IsKakaoBackWorking())
            {
                return;
            }
            if (Module_Main.IsKakaoAccountCert())
            {
                return;
            }

            if (isGetPost && Module_Main.kakaoGetPostThread != null && Module_Main.kakaoGetPostThread.IsAlive)
            {
                DispatcherService.Invoke(() =>
                {
                    Module_Main.ShowQuestionBox("", "게시글 조회를 정지하시겠습니까?");
                    if (!Module_Main.IsYesNo)
                        return;
                    AddLog("게시글 조회 정지");
                    WorkLogModify();
                });
                // The answer is read again because the return inside the lambda leaves only the
                // lambda.
                if (!Module_Main.IsYesNo)
                    return;
                // After Abort the reset at the end of the thread never runs, so isGetPost is
                // cleared here.
                Module_Main.kakaoGetPostThread.Abort();
                isGetPost = false;
            }
            else
            {
                #region [채널 게시글 가져오기] - 예외처리
                if (selectChanel.Equals(string.Empty))
                {
                    Module_Main.ShowMessageBox("", "게시글 조회할 URL을 입력해주세요.");
                    return;
                }
                // A URL must contain one of the three prefixes, or the fetch is refused with a
                // message.
                if (!selectChanel.Contains("https://story.kakao.com/") && !selectChanel.Contains("https://ch.kakao.com/channels/") && !selectChanel.Contains("https://story.kakao.com/ch/"))
                {
                    Module_Main.ShowMessageBox("", "카카오스토리 피드 및 채널 게시글만 조회 가능합니다.\nURL형식을 확인해주세요.");
                    return;
                }
                #endregion
                try
                {
                    KakaoWorkAccount backWorkAccount = null;
                    // The account whose id equals selectAccount is passed to the fetch. When no id
                    // matches, null is passed.
                    foreach (KakaoWorkAccount work in backWorkList)
                    {
                        if (work.workAccountId.Equals(selectAccount))
                        {
                            backWorkAccount = work;
                            break;
                        }
                    }

                    // The old posts are cleared on the calling thread before the fetch begins.
                    postList.Clear();

                    string workId = string.Empty;
                    var isPostMyFeed = false;
                    // The "/ch/" test must come before the plain story address, because that
                    // address is a prefix of it. Example: ".../ch/abc" gives workId "abc" and a
                    // channel fetch, where testing in the other order would treat it as a feed.
                    if (selectChanel.Contains("https://story.kakao.com/ch/"))
                    {
                        AddLog("[ " + selectChanel + " ]채널 게시글 조회 중");
                        WorkLogModify("[ " + selectChanel + " ]채널 게시글 조회 중");
                        workId = selectChanel.strSplit("https://story.kakao.com/ch/")[1];
                        isPostMyFeed = false;
                    }
                    else if (selectChanel.Contains("https://ch.kakao.com/channels/"))
                    {
                        AddLog("[ " + selectChanel + " ]채널 게시글 조회 중");
                        WorkLogModify("[ " + selectChanel + " ]채널 게시글 조회 중");
                        workId = selectChanel.strSplit("https://ch.kakao.com/channels/@")[1].Replace("@", string.Empty);
                        isPostMyFeed = false;
                    }
                    else if (selectChanel.Contains("https://story.kakao.com/"))
                    {
                        AddLog("[ " + selectChanel + " ]피드 게시글 조회 중");
                        WorkLogModify("[ " + selectChanel + " ]피드 게시글 조회 중");
                        // Any other story address is treated as a feed, and the text after the
                        // host becomes the id.
                        workId = selectChanel.strSplit("https://story.kakao.com/")[1];
                        isPostMyFeed = true;
                    }
                    else
                    {
                        Module_Main.ShowMessageBox("", "[ " + selectChanel + " ]URL 형식이 어긋납니다.");
                        AddLog("[ " + selectChanel + " ]URL 형식이 어긋납니다.");
                        return;
                    }
                    // The flag is set before the thread starts, so a second press already sees the
                    // fetch as running.
                    isGetPost = true;
                    Module_Main.kakaoGetPostThread = new Thread(() =>
                    {
                        Module_Main.IsWorkStop = false;
                        if (isPostMyFeed)
                        {
                            if (kakaoChromeWorker.GetMyFeedPost(backWorkAccount, workId))
                            {
                                AddLog("[ " + workId + " ]피드 게시글 조회 완료");
                            WorkLogModify("[ " + selectChanel + " ]피드 게시글 조회 완료");
                            }
                            else
                            {
                                if (!kakaoChromeWorker.errorMsg.Equals(string.Empty))
                                {
                                    AddLog(kakaoChromeWorker.errorMsg);
                                    WorkLogModify("[ " + selectChanel + " ]피드 게시글 조회 실패");
                                }
                                else
                                {
                                    AddLog("[ " + selectChanel + " ]피드 게시글 조회 실패");
                                    WorkLogModify("[ " + selectChanel + " ]피드 게시글 조회 실패");
                                }
                            }
                        }
                        else
                        {
                            if (kakaoChromeWorker.GetChannelPost(backWorkAccount, workId))
                            {
                                AddLog("[ " + selectChanel + " ]채널 게시글 조회 완료");
                            WorkLogModify("[ " + selectChanel + " ]채널 게시글 조회 완료");
                            }
                            else
                            {
                                if (!kakaoChromeWorker.errorMsg.Equals(string.Empty))
                                {
                                    AddLog(kakaoChromeWorker.errorMsg);
                                    WorkLogModify("[ " + selectChanel + " ]채널 게시글 조회 실패");
                                }
                                else
                                {
                                    AddLog("[ " + selectChanel + " ]채널 게시글 조회 실패");
                                    WorkLogModify("[ " + selectChanel + " ]채널 게시글 조회 실패");
                                }
                            }
                        }
                        isGetPost = false;
                    });
                    Module_Main.kakaoGetPostThread.SetApartmentState(ApartmentState.STA);
                    Module_Main.kakaoGetPostThread.IsBackground = true;
                    Module_Main.kakaoGetPostThread.Start();
                }
                catch (ThreadAbortException)
                {
                }
                catch (System.Exception)
                {
                    // Only the setup is inside this try. Exceptions raised inside the thread's
                    // body are not caught here.
                    Module_Main.ShowMessageBox("", "채널 게시글 조회 중 예외상황이 발생하여 작업이 정지되었습니다.");
                }
            }
        }
        #endregion

        #region [컨텐츠 관리] - 컨텐츠 파일 가져오기

        /// <summary>
        /// Builds posts from the chosen folder, replacing the current list. Each direct subfolder
        /// becomes one post, with its .txt file as the text and its .jpg files as images. This is
        /// the layout PostDataLocalSave writes, so a saved backup can be loaded again.
        /// </summary>
        public void ContentFileAdd()
        {
            if (Module_Main.IsKakaoBackWorking())
            {
                return;
            }

            using (WinForms.FolderBrowserDialog dlg = new WinForms.FolderBrowserDialog())
            {
                WinForms.DialogResult result = dlg.ShowDialog();
                if (result == WinForms.DialogResult.OK && !string.IsNullOrWhiteSpace(dlg.SelectedPath))
                {
                    System.IO.DirectoryInfo dInfo = new System.IO.DirectoryInfo(dlg.SelectedPath);
                    // Files lying directly in the chosen folder are not read. A folder with no
                    // subfolders only shows a message.
                    if (dInfo.GetDirectories().Length < 1)
                    {
                        UsingDispatcherMessage("선택한 폴더내에 파일이 없습니다.");
                        return;
                    }
                    DispatcherService.Invoke(() =>
                    {
                        postList.Clear();
                    });
                    foreach (DirectoryInfo folder in dInfo.GetDirectories())
                    {
                        var parsePost = new Post();
                        foreach (FileInfo file in folder.GetFiles())
                        {
                            // Extension.Contains is case-sensitive, so ".TXT" and ".JPG" files are
                            // skipped, and ".jpeg" is skipped because it does not contain "jpg".
                            if (file.Extension.Contains("txt"))
                            {
                                // If a folder holds several .txt files, the last one read sets the
                                // post's fields.
                                parsePost.tick = DateTime.Now.Ticks.ToString();
                                // The count rises with each synchronous add below, so the folders
                                // become posts 1, 2, 3 in the order GetDirectories returns them.
                                parsePost.idx = (postList.Count + 1).ToString();
                                parsePost.postContent = File.ReadAllText(file.FullName);
                                // Line breaks are flattened for the list row: "\r" is dropped and
                                // "\n" becomes a space.
                                parsePost.postDisplayContent = parsePost.postContent.Replace("\r", string.Empty).Replace("\n", " ");
                                // Markers of the form {■Title::text} and {■LinkPath::text} inside
                                // the text set the title and the link that ContentDetail opens.
                                // Each value ends at the first "}" after its marker.
                                if (parsePost.postContent.Contains("{■Title::"))
                                {
                                    parsePost.postTitle = parsePost.postContent.strSplit("{■Title::")[1].strSplit("}")[0];
                                }
                                if (parsePost.postContent.Contains("{■LinkPath::"))
                                {
                                    parsePost.postLinkPath = parsePost.postContent.strSplit("{■LinkPath::")[1].strSplit("}")[0];
                                }
                            }
                            else if (file.Extension.Contains("jpg"))
                            {
                                var postImage = new PostImage();
                                postImage.fileFullPath = file.FullName;
                                postImage.fileName = file.Name;
                                parsePost.postImageList.Add(postImage);
                            }
                        }
                        // The image count is stored as text, so a subfolder with only a .txt file
                        // gives "0".
                        parsePost.postImageCnt = parsePost.postImageList.Count.ToString();
                        DispatcherService.Invoke(() =>
                        {
                            postList.Add(parsePost);
                        });
                    }
                }
            }
        }
        /// <summary>
        /// Chooses an encoding from a byte-order mark in the first four bytes of the file, and
        /// falls back to Encoding.Default when none matches. The tests run in order, so the first
        /// match wins. A file shorter than four bytes leaves the remaining buffer bytes at zero.
        /// </summary>
        public System.Text.Encoding GetTextEncodingInfo(string filename)
        {
            byte[] buffer = new byte[4];

            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                fs.Read(buffer, 0, 4);
            }

            if (buffer[0] == 0x2b && buffer[1] == 0x2f && buffer[2] == 0x76) return Encoding.UTF7;
            else if (buffer[0] == 0xef && buffer[1] == 0xbb && buffer[2] == 0xbf) return Encoding.UTF8;
            else if (buffer[0] == 0xff && buffer[1] == 0xfe) return Encoding.Unicode; //UCS-2LE, UCS-4LE, UTF-16LE
            else if (buffer[0] == 0xfe && buffer[1] == 0xff) return Encoding.BigEndianUnicode; //UCS-16BE
            else if (buffer[0] == 0 && buffer[1] == 0 && buffer[2] == 0xfe && buffer[3] == 0xff) return new UTF32Encoding(true, true); //UTF-32BE
            else return Encoding.Default;
        }
        #endregion

        #region [컨텐츠 관리] - 컨텐츠 파일 저장하기
        /// <summary>
        /// Writes all accounts to a CSV on the desktop on Module_Main.saveThread. The save is
        /// refused while a posting job is reported busy, while another save is running, or when the
        /// list is empty.
        /// </summary>
        public void DataLocalSave()
        {
            if (Module_Main.IsKakaoBackWorking())
            {
                return;
            }

            if (Module_Main.saveThread != null && Module_Main.saveThread.IsAlive)
            {
                Module_Main.ShowMessageBox("", "작업 데이터를 로컬에 저장 중입니다. 잠시 후 시도해주세요.");
                return;
            }

            if (backWorkList.Count == 0)
            {
                Module_Main.ShowMessageBox("", "로컬에 저장할 작업 데이터가 없습니다.");
                return;
            }
            Module_Main.saveThread = new Thread(() =>
            {
                // A copy of the list is saved, so adding or removing accounts during the write
                // does not affect it.
                var saveWorkAccountList = backWorkList.ToList<KakaoWorkAccount>().Clone();
                var fileName = "[ SNS등록기PRO_카스백업등록탭_" + DateTime.Now.ToString("yyyyMMddhhmm") + " ] 로컬데이터_" + saveWorkAccountList.Count + "개";
                Save(saveWorkAccountList, fileName);
                AddLog("작업 데이터 저장 완료하였습니다.");
            });
            Module_Main.saveThread.IsBackground = true;
            Module_Main.saveThread.Start();
        }

        /// <summary>
        /// Writes each account as one id,password,delay line in Encoding.Default, which
        /// DataLocalImport reads back. FileMode.Create replaces a file of the same name.
        /// FilterIndex is set to 1 above, so case 1 runs.
        /// </summary>
        public void Save(List<KakaoWorkAccount> workAccountList, string fileName)
        {
            var dlg = new WinForms.SaveFileDialog();
            dlg.Filter = "csv File|*.csv";
            dlg.FilterIndex = 1;
            string dir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            string filePath = dir + "\\" + fileName;
            FileStream fs = new FileStream(filePath + ".csv", FileMode.Create, FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs, Encoding.Default);
            try
            {
                switch (dlg.FilterIndex)
                {
                    case 1:
                        {
                            var index = 0;
                            foreach (KakaoWorkAccount work in workAccountList)
                            {
                                index++;
                                string context = string.Empty;

                                string workAccountId = work.workAccountId;
                                string workAccountPwd = work.workAccountPwd;
                                string workDelay = work.workDelay;

                                // For example, an account with id "a", password "b" and delay "15"
                                // gives the line "a,b,15".
                                context = workAccountId + "," + workAccountPwd + "," + workDelay;
                                context += "\n";


                                sw.Write(context);
                            }
                        }
                        break;
                }
                DispatcherService.Invoke(() =>
                {
                    Module_Main.ShowMessageBox("", "바탕화면에 저장 완료되었습니다.");
                });
            }
            catch (Exception ex)
            {
                Module_Main.ShowMessageBox("저장에 실패하였습니다 잠시후 다시시도해주세요.", ex.ToString());
            }
            finally
            {
                // The writer is closed before the stream it wraps. This runs whether or not the
                // write succeeded.
                sw.Close();
                fs.Close();
            }
        }

        #endregion

        #region [컨텐츠 관리] - 게시글 백업하기
        /// <summary>
        /// Saves every post to a new desktop folder on saveThread, one numbered subfolder per post,
        /// each with a text file and numbered images. ContentFileAdd can load that folder again.
        /// The save uses a copy of the list made on the calling thread before the thread starts.
        /// </summary>
        public void PostDataLocalSave()
        {
            if (Module_Main.IsKakaoBackWorking())
            {
                return;
            }

            if (Module_Main.saveThread != null && Module_Main.saveThread.IsAlive)
            {
                Module_Main.ShowMessageBox("", "작업 데이터를 로컬에 저장 중입니다. 잠시 후 시도해주세요.");
                return;
            }

            if (postList.Count == 0)
            {
                Module_Main.ShowMessageBox("", "로컬에 저장할 카스 게시글이 없습니다.");
                return;
            }
            var savePostList = postList.ToList().Clone();
            AddLog("카스 게시글 " + savePostList.Count + "개 PC저장 진행합니다.");
            AddLog("저장할 파일 수가 대량일 경우 작업이 오래걸립니다. 완료 메세지가 뜰 때까지 기다려주세요.");
            Module_Main.saveThread = new Thread(() =>
            {
                string dirFullPath = string.Empty;
                try
                {
                    // Seconds are included in the name, so two saves within one minute create
                    // separate folders.
                    var fileName = "[ SNS등록기PRO_카스_백업탭_" + DateTime.Now.ToString("yyyyMMddhhmmss") + " ] 카스게시글_" + savePostList.Count + "개";
                    //바탕화면 경로에 파일 생성
                    var desktopDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory) + "\\" + fileName;
                    DirectoryInfo dInfo = new DirectoryInfo(desktopDir);
                    if (!dInfo.Exists) dInfo.Create();
                    //폴더 안에 파일 생성
                    var index = 0;
                    foreach (Post post in savePostList)
                    {
                        WorkLogModify("게시글 ( " + (++index) + " / " + savePostList.Count + " ) - 저장 중");

                        // Post folders are numbered from 1 in list order, and the text file
                        // carries the same number, such as "3\3.txt".
                        dirFullPath = desktopDir + "\\" + index;
                        DirectoryInfo postDir = new DirectoryInfo(dirFullPath);
                        if (!postDir.Exists) postDir.Create();
                        File.WriteAllText(postDir + "\\" + index + ".txt", post.postContent);
                        for (int i = 0; i < post.postImageList.Count; i++)
                        {
                            // Images of posts read from a folder have no web address; their files are copied.
                            var localPath = post.postImageList[i].fileFullPath;
                            // The copy's image path moves to the new file before the copy or
                            // download. For example, the second image of post 3 becomes
                            // "...\3\2.jpg".
                            post.postImageList[i].fileFullPath = postDir + "\\" + (i + 1) + ".jpg";
                            if (post.postImageList[i].webUrl.Equals(string.Empty)) File.Copy(localPath, post.postImageList[i].fileFullPath, true);
                            else Helper.WebController.DownloadRemoteImageFile(post.postImageList[i].webUrl, post.postImageList[i].fileFullPath);
                        }
                    }
                    AddLog("카스 게시글 저장 완료되었습니다.");
                }
                catch (System.Exception ex)
                {
                    // Any exception ends the rest of the save, and the posts already written stay
                    // on disk.
                    DispatcherService.Invoke(() =>
                    {
                        AddLog("카스 게시글 저장 실패되었습니다.");
                        Module_Main.ShowMessageBox("", "게시글 저장을 실패하였습니다. => " + ex.ToString());
                    });
                }
            });
            Module_Main.saveThread.IsBackground = true;
            Module_Main.saveThread.Start();
        }
        #endregion

        #region [게시글] - 선택삭제
        /// <summary>
        /// Removes the checked posts after a confirmation, and renumbers the remaining posts from
        /// 1.
        /// </summary>
        public void SelDelContent()
        {
            if (Module_Main.IsBandBackWorking())
            {
                return;
            }
            var postNotDelList = postList.Where(post => post.isChecked == false).Clone();
            // When no post is checked the two counts are equal, an empty list included, and
            // nothing is deleted.
            if (postNotDelList.Count() == postList.Count)
            {
                Module_Main.ShowMessageBox("", "삭제할 게시글을 선택해주세요.");
                return;
            }

            Module_Main.ShowQuestionBox("", "선택한 게시글을 삭제하시겠습니까?");

            if (!Module_Main.IsYesNo)
                return;

            // The list is rebuilt from the kept posts and renumbered. Deleting post 2 of 3 leaves
            // idx "1" and "2".
            DispatcherService.Invoke(() =>
            {
                postList.Clear();
                foreach (Post post in postNotDelList)
                {
                    postList.Add(post);
                }

                for (int index = 0; index < postList.Count; index++)
                {
                    postList[index].idx = (index + 1).ToString();
                }
            });
        }
        #endregion
        #region [작업] - 선택삭제
        /// <summary>
        /// Removes the checked accounts after a confirmation. Each one is deleted from the list,
        /// the JSON store and importAccountList, the rest are renumbered, and the store is saved
        /// once at the end.
        /// </summary>
        public void SelectDelWork()
        {
            if (Module_Main.IsKakaoBackWorking())
            {
                return;
            }
            var workDelList = backWorkList.Where(work => work.isChecked).Clone();
            if (workDelList.Count() == 0)
            {
                Module_Main.ShowMessageBox("", "삭제할 작업을 선택해주세요.");
                return;
            }

            Module_Main.ShowQuestionBox("", "선택한 작업을 삭제하시겠습니까?");

            if (!Module_Main.IsYesNo)
                return;

            DispatcherService.Invoke(() =>
            {
                foreach (var work in workDelList)
                {
                    foreach (var back in backWorkList)
                    {
                        // Accounts are matched by tick, the same key that names their stored
                        // entry.
                        if (work.tick.Equals(back.tick))
                        {
                            // The indexer returns the stored object, and removing its Parent, the
                            // JProperty, deletes the key from the store. A missing key gives null
                            // and is skipped.
                            JsonController.kakaoWorkJObject[back.tick]?.Parent.Remove();
                            // The break right after Remove matters: the inner foreach must not go
                            // on over the collection it has just changed.
                            backWorkList.Remove(back);
                            if (importAccountList.Contains(back.workAccountId))
                            {
                                if (selectAccount.Equals(back.workAccountId))
                                {
                                    selectAccount = string.Empty;
                                }
                                importAccountList.Remove(back.workAccountId);
                            }
                            break;
                        }
                    }
                }
                for (int index = 0; index < backWorkList.Count; index++)
                {
                    backWorkList[index].idx = (index + 1).ToString();
                }
            });
            JsonController.SaveKakaoWorkJson();
        }
        public void AllDelWork()
        {
            if (Module_Main.IsKakaoBackWorking())
            {
                return;
            }
            if (backWorkList.Count == 0)
            {
                Module_Main.ShowMessageBox("", "삭제할 작업이 없습니다.");
                return;
            }

            Module_Main.ShowQuestionBox("", "등록한 작업을 모두 삭제하시겠습니까?");

            if (!Module_Main.IsYesNo)
            {
                return;
            }

            backWorkList.Clear();
            // The store is replaced with an empty object and saved, so the file keeps no accounts.
            JsonController.kakaoWorkJObject = new JObject();
            JsonController.SaveKakaoWorkJson();
        }
        #endregion
        /// <summary>
        /// Sets the progress image and block colours on the UI thread. "ing" marks the first two
        /// steps, "end" shows the finished image, and any other value returns to the idle look.
        /// </summary>
        public void WorkProgressControl(string status)
        {
            DispatcherService.Invoke(() =>
            {
                if (status.Equals("ing"))
                {
                    workProgressBarSource = "/Resources/Img_process_step02.png";
                    workProgressBarBlock1 = "White";
                    workProgressBarBlock2 = "White";
                    workProgressBarBlock3 = "#61677e";
                }
                else if (status.Equals("end"))
                {
                    workProgressBarSource = "/Resources/Img_process_step03.png";
                    workProgressBarBlock1 = "White";
                    workProgressBarBlock1 = "White";
                    workProgressBarBlock3 = "White";
                }
                else
                {
                    workProgressBarSource = "/Resources/Img_process_step01.png";
                    workProgressBarBlock1 = "White";
                    workProgressBarBlock2 = "#61677e";
                    workProgressBarBlock3 = "#61677e";
                }
            });
        }

        /// <summary>
        /// Reads accounts from a text file with an id and a password on each line, separated by a
        /// comma or a tab, on fileThread. New accounts take the current workDelay, and ids already
        /// in the list are skipped.
        /// </summary>
        public void SelectFile()
        {
            if (Module_Main.IsKakaoBackWorking())
            {
                return;
            }
            if (Module_Main.fileThread != null && Module_Main.fileThread.IsAlive)
            {
                Module_Main.ShowMessageBox("", "파일을 불러오는 중입니다. 잠시 후 시도해주세요.");
                return;
            }
            Module_Main.fileThread = new Thread(() =>
            {
                // The format hint is shown from the file thread before the file is opened.
                Module_Main.ShowMessageBox("", "TXT파일형식을 지원하며 (아이디, 비밀번호는 [,]따음표 및 [TAB] 구분 아이디와 아이디는 엔터로 구분). \r\n예: 아이디,비밀번호 다음 아이디는 줄바꾸고 다시 입력 하면됩니다.\r\n");

                var lines = Module_Main.OpenFile("파일이 열려있거나 파일형식이 맞지 않습니다.\r\n■텍스트파일(.txt)일 경우 쉼표(,)로 구분합니다\r\n아이디1,비밀번호1\r\n아이디1,비밀번호1\r\n아이디1,비밀번호1\r\n", false);
                if (lines == null || lines.Count == 0)
                {
                    Module_Main.ShowMessageBox("", "파일의 형식을 재확인해주세요.");
                    return;
                }
                foreach (string tempLine in lines)
                {
                    //txt 파일 한 줄씩 읽음
                    var line = tempLine;
                    var workAccountId = string.Empty;
                    var workAccountPwd = string.Empty;
                    // A line containing a comma is split on commas even if it also has a tab, and
                    // only the first two fields are used. "id1,pw1" gives id1 and pw1, and
                    // "id1<TAB>pw1" is split on the tab. A line with neither separator is skipped.
                    if (line.Contains(","))
                    {
                        if (line.Split(',').Length < 2)
                        {
                            continue;
                        }

                        workAccountId = line.Split(',')[0];
                        workAccountPwd = line.Split(',')[1];
                    }
                    else if (line.Contains("\t"))
                    {
                        if (line.strSplit("\t").Length < 2)
                        {
                            continue;
                        }

                        workAccountId = line.strSplit("\t")[0];
                        workAccountPwd = line.strSplit("\t")[1];
                    }
                    else
                    {
                        continue;
                    }

                    if (backWorkList.Count > 0)
                    {
                        var isExist = false;
                        foreach (var back in backWorkList)
                        {
                            if (back.workAccountId.Equals(workAccountId))
                            {
                                isExist = true;
                                break;
                            }
                        }
                        if (isExist)
                        {
                            continue;
                        }
                    }
                    var workAccount = new KakaoWorkAccount();
                    // The list grows by one per line, so lines read within one clock tick still
                    // get different keys.
                    workAccount.tick = (DateTime.Now.Ticks + backWorkList.Count).ToString();
                    workAccount.idx = (backWorkList.Count + 1).ToString();
                    workAccount.workAccountId = workAccountId;
                    workAccount.workAccountPwd = workAccountPwd;
                    workAccount.workDelayList = workDelayList.Clone<ObservableCollection<string>>();
                    workAccount.workDelay = workDelay;
                    KakaoWorkAccountJsonSave(workAccount);
                    DispatcherService.Invoke(() =>
                    {
                        backWorkList.Add(workAccount);
                    });
                }
                // The check covers the whole list, so the message appears only when no accounts
                // exist at all, not when every line was a duplicate.
                if (backWorkList.Count == 0)
                {
                    DispatcherService.Invoke(() =>
                    {
                        Module_Main.ShowMessageBox("", "파일의 형식을 재확인해주세요.");
                    });
                }
            });
            Module_Main.fileThread.ApartmentState = ApartmentState.STA;
            Module_Main.fileThread.IsBackground = true;
            Module_Main.fileThread.Start();
        }
        /// <summary>
        /// Sets the status line on the UI thread. Empty text resets both the text and the colour to
        /// idle. Any other text replaces only the text and leaves the colour as it was.
        /// </summary>
        public void WorkLogModify(string text = "")
        {
            DispatcherService.Invoke(() =>
            {
                if (text.Equals(string.Empty))
                {
                    workLogTextForeground = "#b4b4b4";
                    workLogText = "작업 대기 중입니다.";
                }
                else
                {
                    workLogText = text;
                }
            });
        }
        /// <summary>
        /// Stops a running posting thread and its browser, resets inputs, counters, lists, progress
        /// and log to their initial values, and reloads the accounts from the JSON store.
        /// </summary>
        public void LogOut()
        {
            if (Module_Main.kakaoBackWorkThread != null && Module_Main.kakaoBackWorkThread.IsAlive)
            {
                Module_Main.kakaoBackWorkThread.Abort();
                kakaoChromeWorker.driver?.Quit();
                kakaoChromeWorker.driver = null;
            }
            accountId = string.Empty;
            accountPwd = string.Empty;
            workDelay = "15";
            postWaitStateNum = "0";
            postFailedStateNum = "0";
            postOkStateNum = "0";
            WorkLogModify();
            postList.Clear();
            importAccountList.Clear();
            selectAccount = string.Empty;
            selectChanel = string.Empty;

            workProgressBarSource = "/Resources/Img_process_step01.png";
            workProgressBarBlock1 = "White";
            workProgressBarBlock2 = "#61677e";
            workProgressBarBlock3 = "#61677e";
            workResultText = string.Empty;
            // LoadWork replaces backWorkList with the stored accounts.
            LoadWork();
        }
        #region [JSON 작업] - Load
        /// <summary>
        /// Rebuilds backWorkList from JsonController.kakaoWorkJObject. Each key is an account's
        /// tick, and its value holds workAccountId, workAccountPwd and workDelay. idx follows the
        /// store's key order from 1. Verification state and channels are not stored, so they are
        /// not read back.
        /// </summary>
        private void LoadWork()
        {
            try
            {
                JsonController.LoadKakaoWorkJson();

                if (JsonController.kakaoWorkJObject == null)
                {
                    return;
                }
                // Assigning a new collection raises the change notice for backWorkList, so the
                // view rebinds to it.
                backWorkList = new ObservableCollection<KakaoWorkAccount>();
                foreach (var jObject in JsonController.kakaoWorkJObject)
                {
                    var work = new KakaoWorkAccount();
                    work.tick = jObject.Key.ToString();
                    work.idx = (backWorkList.Count + 1).ToString();
                    // A missing field makes the indexer return null, and ToString then throws into
                    // the catch below.
                    work.workAccountId = JsonController.kakaoWorkJObject[jObject.Key]["workAccountId"].ToString();
                    work.workAccountPwd = JsonController.kakaoWorkJObject[jObject.Key]["workAccountPwd"].ToString();
                    work.workDelayList = workDelayList.Clone<ObservableCollection<string>>();
                    work.workDelay = JsonController.kakaoWorkJObject[jObject.Key]["workDelay"].ToString();
                    backWorkList.Add(work);
                }
            }
            catch (System.Exception)
            {
                // On a failure, the accounts read before it stay in the list, and the entries
                // after it are not loaded.
                UsingDispatcherMessage("PC로컬에 저장된 폴더내역을 불러올 수 없습니다.");
                return;
            }
        }

        /// <summary>
        /// Overwrites the stored id, password and delay of the account under its tick, then saves
        /// the store. A null account is ignored.
        /// </summary>
        public void KakaoWorkAccountJsonEdit(KakaoWorkAccount backWorkAccount)
        {
            if (backWorkAccount == null)
            {
                return;
            }

            try
            {
                // When the tick is not a key, the indexer returns null and the assignment throws.
                // The catch below logs a failure and does not save.
                JsonController.kakaoWorkJObject[backWorkAccount.tick]["workAccountId"] = backWorkAccount.workAccountId;
                JsonController.kakaoWorkJObject[backWorkAccount.tick]["workAccountPwd"] = backWorkAccount.workAccountPwd;
                JsonController.kakaoWorkJObject[backWorkAccount.tick]["workDelay"] = backWorkAccount.workDelay;

                JsonController.SaveKakaoWorkJson();
            }
            catch (ThreadAbortException)
            {
            }
            catch (System.Exception)
            {
                AddLog("[ " + backWorkAccount.workAccountId + " ]계정의 변경된 작업 세팅을 로컬데이터에 수정 실패하였습니다.");
            }
        }

        // workResultText is a new string after each entry, so the lock takes a fixed object.
        private readonly object workResultLock = new object();
        /// <summary>
        /// Appends one line of the form "[ yyyy.MM.dd HH:mm:ss ] text" followed by CRLF to
        /// workResultText. Every thread in this class calls it.
        /// </summary>
        public void AddLog(string Text)
        {
            lock (workResultLock)
            {
                workResultText += "[ " + DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss") + " ] " + Text + "\r\n";
            }
        }

        /// <summary>
        /// Adds the typed account after checking that both fields are filled and the id is not
        /// already listed (exact, case-sensitive match). It stores the account, appends it to the
        /// list and clears the inputs.
        /// </summary>
        public void WorkAccountAdd()
        {
            if (accountId.Equals(string.Empty))
            {
                Module_Main.ShowMessageBox("", "작업할 아이디를 입력해주세요.");
                return;
            }
            if (accountPwd.Equals(string.Empty))
            {
                Module_Main.ShowMessageBox("", "작업할 비밀번호를 입력해주세요.");
                return;
            }
            if (backWorkList.Count > 0)
            {
                foreach (var work in backWorkList)
                {
                    if (work.workAccountId.Equals(accountId))
                    {
                        Module_Main.ShowMessageBox("", "이미 추가된 계정입니다.");
                        return;
                    }
                }
            }
            var kakaoWork = new KakaoWorkAccount();
            // A single add from the UI thread uses the plain tick count as its key.
            kakaoWork.tick = DateTime.Now.Ticks.ToString();
            // idx continues the 1-based numbering from the current list length.
            kakaoWork.idx = (backWorkList.Count + 1).ToString();
            kakaoWork.workAccountId = accountId;
            kakaoWork.workAccountPwd = accountPwd;
            kakaoWork.workDelayList = workDelayList.Clone();
            kakaoWork.workDelay = workDelay;
            // The entry is stored before the row is added, and the store is saved right away.
            KakaoWorkAccountJsonSave(kakaoWork);
            backWorkList.Add(kakaoWork);
            accountId = string.Empty;
            accountPwd = string.Empty;
        }

        #endregion
        #region [JSON 작업] - Add
        /// <summary>
        /// Adds the account to the JSON store under its tick, then saves the whole store.
        /// JObject.Add throws when that tick is already a key, so every account needs a tick not
        /// yet in the store. A null account is ignored.
        /// </summary>
        public void KakaoWorkAccountJsonSave(KakaoWorkAccount backWorkAccount)
        {
            if (backWorkAccount == null)
                return;
            JObject workJObject = new JObject();
            workJObject.Add("workAccountId", backWorkAccount.workAccountId);
            workJObject.Add("workAccountPwd", backWorkAccount.workAccountPwd);
            workJObject.Add("workDelay", backWorkAccount.workDelay);
            JsonController.kakaoWorkJObject.Add(new JProperty(backWorkAccount.tick, workJObject));
            JsonController.SaveKakaoWorkJson();
        }
        #endregion
        /// <summary>
        /// Only shows a message when no account has been verified. It does nothing when the list
        /// has entries.
        /// </summary>
        public void ImportAccountChecker()
        {
            if (importAccountList.Count == 0)
            {
                UsingDispatcherMessage("검증된 계정이 없습니다.");
            }
        }
        #endregion
        #endregion

    }
}
