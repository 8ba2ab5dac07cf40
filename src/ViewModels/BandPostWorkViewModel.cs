/*
 * Backs the Band posting tab. It keeps an account list and a post list, both loaded from and saved
 * back to JsonController's band objects, keyed by each item's tick. Accounts are verified on a
 * background STA thread through the shared ChromeWork, which also fetches each account's bands.
 * Each account then picks one post by its display name "idx : title". WorkStart, or ReserveWork at
 * the set time, runs PostStart, which walks the checked accounts. Through WorkFilter it writes to
 * each checked band, waits the account's delay between writes and updates the wait, ok and failed
 * counters. Module_Main holds the running threads, the stop flag and the dialog windows, and the
 * editing and start commands return early while a job runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using CefSharp;
using Newtonsoft.Json.Linq;
using SnsPro.BandWorkers;
using SnsPro.Helper;
using SnsPro.Models;
using SnsPro.Utils;
using SnsPro.Windows;

namespace SnsPro.ViewModels
{
    /// <summary>
    /// 밴드 등록 탭: 계정(BANDWORK.json)과 등록문서(BANDPOST.json)를 관리하고, 계정마다 고른 문서를
    /// 체크한 밴드에 ChromeWork 로 올린다.
    /// </summary>
    public class BandPostWorkViewModel : ObservableObject, IPageViewModel
    {
        private MainWindowViewModel mainWindowViewModel;

        public string Name { get { return "BandPostWorkViewModel"; } }
        /// <summary>
        /// Shared by verification and posting. PostStart copies the header and comment options into
        /// it at each start, and retryCount is reset before each account and each band.
        /// </summary>
        public ChromeWork chromeWorker = null;

        #region

        // 콤보박스 로그인타입 리스트
        protected ObservableCollection<string> _loginTypeList = new ObservableCollection<string>();
        // 작업할 계정 리스트
        protected ObservableCollection<BandWorkAccount> _workList = new ObservableCollection<BandWorkAccount>();
        // 등록문서 리스트
        protected ObservableCollection<Post> _postList = new ObservableCollection<Post>();
        // 작업 딜레이 리스트
        protected ObservableCollection<string> _workDelayList = new ObservableCollection<string>();

        /// <summary>
        /// "타입" is the combobox placeholder for no type chosen, and WorkAccountAdd rejects it.
        /// </summary>
        private string _selectLoginType = "";
        private string _workLogText = "작업 대기 중입니다.";
        private string _workLogTextForeground = "#b4b4b4";
        /// <summary>
        /// The bar starts at step one. WorkProgressControl switches the image and the three block
        /// colours together among three states.
        /// </summary>
        private string _workProgressBarSource = "/Resources/Img_process_step01.png";
        private string _workProgressBarBlock1 = "White";
        private string _workProgressBarBlock2 = "#61677e";
        private string _workProgressBarBlock3 = "#61677e";
        /// <summary>
        /// The counters are strings for binding, but WorkFilter parses them with int.Parse, so they
        /// must always hold whole numbers.
        /// </summary>
        private string _postOkStateNum = "0";
        private string _postWaitStateNum = "0";
        private string _postFailedStateNum = "0";
        private string _accountId = "";
        private string _accountPwd = "";
        private string _workResultText = "";
        private bool _checkedWorkAccountAll = false;
        private bool _checkedPostAll = false;
        /// <summary>
        /// Seconds, chosen from workDelayList. The constructor sets "15".
        /// </summary>
        private string _workDelay = "";
        // 머리글 사용 유무와 머리글 목록 (쉼표 구분)
        private bool _checkedWriteHeader = false;
        private string _textWriteHeader = "";
        // 댓글 허용 안함 체크 유무
        private bool _checkedCommentNotAllow = false;
        // 예약 시각 (HH:mm)
        private string _reserveTime = "";

        #endregion

        #region

        /// <summary>
        /// The combobox lists are filled before LoadWork because NewWorkAccount calls Clone on
        /// loginTypeList and workDelayList for each loaded account.
        /// </summary>
        public BandPostWorkViewModel(MainWindowViewModel main)
        {
            mainWindowViewModel = main;

            // The first entry is the placeholder for no type chosen and is also what LogOut
            // restores.
            loginTypeList.Add("타입");
            loginTypeList.Add("휴대폰");
            loginTypeList.Add("이메일");
            loginTypeList.Add("네이버");
            loginTypeList.Add("페북");
            loginTypeList.Add("애플");

            selectLoginType = "타입";

            // 딜레이시간 5초부터 60초까지 5초 단위로
            for (int idx = 1; idx <= 60; idx++)
            {
                // Keeps only the multiples of 5, giving 12 entries: 5, 10, ... 60.
                if ((idx % 5) == 0)
                {
                    workDelayList.Add(idx.ToString());
                }
            }

            // "15" is one of the list's entries, so the combobox shows it as selected.
            workDelay = "15";

            // Loads posts first and then accounts, so each account's post names can be built from
            // postList.
            LoadWork();

            chromeWorker = new ChromeWork();
        }

        /// <summary>
        /// The setters raise a change, so when LoadWork replaces a whole collection the bindings
        /// move to the new one.
        /// </summary>
        public ObservableCollection<string> loginTypeList { get { return _loginTypeList; } set { _loginTypeList = value; OnPropertyChanged("loginTypeList"); } }
        public ObservableCollection<BandWorkAccount> workList { get { return _workList; } set { _workList = value; OnPropertyChanged("workList"); } }
        public ObservableCollection<Post> postList { get { return _postList; } set { _postList = value; OnPropertyChanged("postList"); } }
        public ObservableCollection<string> workDelayList { get { return _workDelayList; } set { _workDelayList = value; OnPropertyChanged("workDelayList"); } }

        public string selectLoginType { get { return _selectLoginType; } set { _selectLoginType = value; OnPropertyChanged("selectLoginType"); } }
        public string workLogText { get { return _workLogText; } set { _workLogText = value; OnPropertyChanged("workLogText"); } }
        public string workLogTextForeground { get { return _workLogTextForeground; } set { _workLogTextForeground = value; OnPropertyChanged("workLogTextForeground"); } }
        public string workProgressBarSource { get { return _workProgressBarSource; } set { _workProgressBarSource = value; RaisePropertyChanged("workProgressBarSource"); } }
        public string workProgressBarBlock1 { get { return _workProgressBarBlock1; } set { _workProgressBarBlock1 = value; RaisePropertyChanged("workProgressBarBlock1"); } }
        public string workProgressBarBlock2 { get { return _workProgressBarBlock2; } set { _workProgressBarBlock2 = value; RaisePropertyChanged("workProgressBarBlock2"); } }
        public string workProgressBarBlock3 { get { return _workProgressBarBlock3; } set { _workProgressBarBlock3 = value; RaisePropertyChanged("workProgressBarBlock3"); } }
        public string postOkStateNum { get { return _postOkStateNum; } set { _postOkStateNum = value; RaisePropertyChanged("postOkStateNum"); } }
        public string postWaitStateNum { get { return _postWaitStateNum; } set { _postWaitStateNum = value; RaisePropertyChanged("postWaitStateNum"); } }
        public string postFailedStateNum { get { return _postFailedStateNum; } set { _postFailedStateNum = value; RaisePropertyChanged("postFailedStateNum"); } }
        public string accountId { get { return _accountId; } set { _accountId = value; OnPropertyChanged("accountId"); } }
        public string accountPwd { get { return _accountPwd; } set { _accountPwd = value; OnPropertyChanged("accountPwd"); } }
        public string workResultText { get { return _workResultText; } set { _workResultText = value; OnPropertyChanged("workResultText"); } }
        public bool checkedWorkAccountAll { get { return _checkedWorkAccountAll; } set { _checkedWorkAccountAll = value; RaisePropertyChanged("checkedWorkAccountAll"); } }
        public bool checkedPostAll { get { return _checkedPostAll; } set { _checkedPostAll = value; RaisePropertyChanged("checkedPostAll"); } }
        public string workDelay { get { return _workDelay; } set { _workDelay = value; OnPropertyChanged("workDelay"); } }
        public bool checkedWriteHeader { get { return _checkedWriteHeader; } set { _checkedWriteHeader = value; RaisePropertyChanged("checkedWriteHeader"); } }
        public string textWriteHeader { get { return _textWriteHeader; } set { _textWriteHeader = value; OnPropertyChanged("textWriteHeader"); } }
        public bool checkedCommentNotAllow { get { return _checkedCommentNotAllow; } set { _checkedCommentNotAllow = value; RaisePropertyChanged("checkedCommentNotAllow"); } }
        public string reserveTime { get { return _reserveTime; } set { _reserveTime = value; OnPropertyChanged("reserveTime"); } }

        #endregion

        #region 명령어

        private ICommand _WorkAccountAddCommand;
        /// <summary>
        /// Each command is created on its first get and the same instance is returned afterwards.
        /// </summary>
        public ICommand WorkAccountAddCommand
        {
            get
            {
                if (_WorkAccountAddCommand == null)
                {
                    _WorkAccountAddCommand = new RelayCommand(param => WorkAccountAdd());
                }
                return _WorkAccountAddCommand;
            }
        }

        private ICommand _SelectDelWorkCommand;
        public ICommand SelectDelWorkCommand
        {
            get
            {
                if (_SelectDelWorkCommand == null)
                {
                    _SelectDelWorkCommand = new RelayCommand(param => SelectDelWork());
                }
                return _SelectDelWorkCommand;
            }
        }

        private ICommand _CheckedWorkAccountAllCommand;
        public ICommand CheckedWorkAccountAllCommand
        {
            get
            {
                if (_CheckedWorkAccountAllCommand == null)
                {
                    _CheckedWorkAccountAllCommand = new RelayCommand(param => WorkAccountCheckAll());
                }
                return _CheckedWorkAccountAllCommand;
            }
        }

        private ICommand _AccountCertCommand;
        public ICommand AccountCertCommand
        {
            get
            {
                if (_AccountCertCommand == null)
                {
                    _AccountCertCommand = new RelayCommand(param => AccountCert());
                }
                return _AccountCertCommand;
            }
        }

        private ICommand _SelectedBandListCommand;
        public ICommand SelectedBandListCommand
        {
            get
            {
                if (_SelectedBandListCommand == null)
                {
                    _SelectedBandListCommand = new RelayCommand(param => SelectedBandList(param));
                }
                return _SelectedBandListCommand;
            }
        }

        private ICommand _WritePostCommand;
        public ICommand WritePostCommand
        {
            get
            {
                if (_WritePostCommand == null)
                {
                    // A null post opens the editor for a new post.
                    _WritePostCommand = new RelayCommand(param => WritePost(null));
                }
                return _WritePostCommand;
            }
        }

        private ICommand _EditPostCommand;
        public ICommand EditPostCommand
        {
            get
            {
                if (_EditPostCommand == null)
                {
                    // A parameter that is not a Post becomes null through as, so the editor opens
                    // empty, as it does for a new post.
                    _EditPostCommand = new RelayCommand(param => WritePost(param as Post));
                }
                return _EditPostCommand;
            }
        }

        private ICommand _SelectDelPostCommand;
        public ICommand SelectDelPostCommand
        {
            get
            {
                if (_SelectDelPostCommand == null)
                {
                    _SelectDelPostCommand = new RelayCommand(param => SelectDelPost());
                }
                return _SelectDelPostCommand;
            }
        }

        private ICommand _CheckedPostAllCommand;
        public ICommand CheckedPostAllCommand
        {
            get
            {
                if (_CheckedPostAllCommand == null)
                {
                    _CheckedPostAllCommand = new RelayCommand(param => PostCheckAll());
                }
                return _CheckedPostAllCommand;
            }
        }

        private ICommand _WorkStartCommand;
        public ICommand WorkStartCommand
        {
            get
            {
                if (_WorkStartCommand == null)
                {
                    _WorkStartCommand = new RelayCommand(param => WorkStart());
                }
                return _WorkStartCommand;
            }
        }

        private ICommand _ReserveWorkCommand;
        public ICommand ReserveWorkCommand
        {
            get
            {
                if (_ReserveWorkCommand == null)
                {
                    _ReserveWorkCommand = new RelayCommand(param => ReserveWork());
                }
                return _ReserveWorkCommand;
            }
        }

        // 계정 추가
        public void WorkAccountAdd()
        {
            // Only a running posting job blocks adding. A reservation that is still waiting does
            // not.
            if (Module_Main.IsBandPostWorking())
                return;

            if (accountId.Equals(string.Empty))
            {
                Module_Main.ShowMessageBox("", "작업할 아이디를 입력해주세요.");
                return;
            }
            else if (accountPwd.Equals(string.Empty))
            {
                Module_Main.ShowMessageBox("", "작업할 비밀번호를 입력해주세요.");
                return;
            }
            else if (selectLoginType.Equals(string.Empty) || selectLoginType.Equals("타입"))
            {
                Module_Main.ShowMessageBox("", "계정 검증 타입을 선택해주세요.");
                return;
            }

            // Duplicates are found by exact id alone, so the same id with another login type is
            // rejected.
            if (workList.Any(work => work.workAccountId.Equals(accountId)))
            {
                Module_Main.ShowMessageBox("", "이미 추가된 계정입니다.");
                return;
            }

            // The tick serves both as the JSON key and as the handle SelectDelWork and
            // WorkAccountJsonEdit use to find this account's entry.
            BandWorkAccount workAccount = NewWorkAccount(DateTime.Now.Ticks.ToString(), selectLoginType, accountId, accountPwd, workDelay);

            // Only these four fields are stored. Verification state, bands and the chosen post are
            // rebuilt at run time and are not saved.
            JObject jObject = new JObject();
            jObject.Add("workAccountLoginType", workAccount.workAccountLoginType);
            jObject.Add("workAccountId", workAccount.workAccountId);
            jObject.Add("workAccountPwd", workAccount.workAccountPwd);
            jObject.Add("workDelay", workAccount.workDelay);

            JsonController.bandWorkJObject.Add(new JProperty(workAccount.tick, jObject));
            JsonController.SaveBandWorkJson();

            // The account appears in the list only after it has been added to the JSON and the
            // JSON saved.
            workList.Add(workAccount);

            // The inputs are cleared for the next entry. The login type and delay are kept.
            accountId = string.Empty;
            accountPwd = string.Empty;
        }

        // 계정 객체 생성 (콤보박스 목록은 계정마다 복사)
        private BandWorkAccount NewWorkAccount(string tick, string loginType, string id, string pwd, string delay)
        {
            BandWorkAccount workAccount = new BandWorkAccount();
            workAccount.tick = tick;
            // idx is 1-based from the current count. As LoadWork adds accounts one by one, they
            // get 1, 2, 3 and so on.
            workAccount.idx = (workList.Count + 1).ToString();
            workAccount.workAccountLoginTypeList = loginTypeList.Clone();
            workAccount.workAccountLoginType = loginType;
            workAccount.workAccountId = id;
            workAccount.workAccountPwd = pwd;
            workAccount.workDelayList = workDelayList.Clone();
            workAccount.workDelay = delay;
            // Built from postList as it is now, one name per post such as "1 : 제목". SelectDelPost
            // rebuilds it after deletions.
            workAccount.displayContentList = new ObservableCollection<string>(postList.Select(post => DisplayContentName(post)));

            return workAccount;
        }

        // 계정 목록 선택 삭제
        public void SelectDelWork()
        {
            // Blocked while either job runs, because their threads enumerate workList and removing
            // from it during a foreach would throw InvalidOperationException.
            if (Module_Main.IsBandPostWorking() || Module_Main.IsReserveWorking())
                return;

            // A snapshot, so removing accounts inside the loop below does not change what is being
            // enumerated.
            var workDelList = workList.Where(work => work.isChecked).ToList();

            if (workDelList.Count == 0)
            {
                Module_Main.ShowMessageBox("", "삭제할 계정을 선택하십시오.");
                return;
            }

            // The answer is read from Module_Main.IsYesNo after the box closes.
            Module_Main.ShowQuestionBox("", "선택한 계정을 삭제하시겠습니까?");
            if (!Module_Main.IsYesNo)
                return;

            foreach (var workAccount in workDelList)
            {
                // The indexer gives the value object, and its Parent is the JProperty, so removing
                // it drops both key and value. ?. skips an account with no stored entry.
                JsonController.bandWorkJObject[workAccount.tick]?.Parent.Remove();
                workList.Remove(workAccount);
            }

            // Renumbers so idx stays consecutive. For example, deleting 2 from 1, 2, 3 leaves 1,
            // 2.
            for (int i = 0; i < workList.Count; i++)
            {
                workList[i].idx = (i + 1).ToString();
            }

            // Saved once, after all removals.
            JsonController.SaveBandWorkJson();
        }

        // 계정 전체 체크
        public void WorkAccountCheckAll()
        {
            foreach (BandWorkAccount work in workList)
            {
                // Copies the header checkbox's current value to every account row.
                work.isChecked = checkedWorkAccountAll;
            }
        }

        // 계정 검증 후 밴드 목록 가져오기
        public void AccountCert()
        {
            // Verification also uses bandWorkThread, so it cannot start while posting or a
            // reservation is active.
            if (Module_Main.IsBandPostWorking() || Module_Main.IsReserveWorking())
                return;

            if (workList.Count == 0)
            {
                Module_Main.ShowMessageBox("", "검증할 계정을 추가해주세요.");
                return;
            }

            if (!workList.Any(work => work.isChecked))
            {
                Module_Main.ShowMessageBox("", "검증할 계정을 선택하십시오.");
                return;
            }

            // 검증 창(Win_WebBrowser)을 이 쓰레드에서 만들므로 STA 여야 한다.
            Module_Main.bandWorkThread = new Thread(() =>
            {
                // Cleared at the start so a stop from an earlier run does not end this one at
                // once. A stop set during the run takes effect after the current account finishes.
                Module_Main.IsWorkStop = false;

                // Enumerates workList directly. This relies on deletions being blocked while the
                // thread runs.
                foreach (BandWorkAccount workAccount in workList)
                {
                    if (!workAccount.isChecked)
                        continue;

                    AddLog("[ " + workAccount.workAccountId + " ]계정 검증 진행합니다.");
                    WorkLogModify("[ " + workAccount.workAccountId + " ]계정 검증 중");
                    // Each account gets a retry count of zero and a new Win_WebBrowser built with
                    // this view model and the shared worker.
                    chromeWorker.retryCount = 0;
                    Module_Main.webBrowserView = new Win_WebBrowser(this, chromeWorker);

                    // Success needs both a true result and isCert set on the account, so either
                    // one failing goes to the failure branch.
                    if (chromeWorker.WorkAccountCert(workAccount) && workAccount.isCert)
                    {
                        AddLog("[ " + workAccount.workAccountId + " ]계정 검증 성공");
                        // The account's current fields are written back to its JSON entry once
                        // verification succeeds.
                        WorkAccountJsonEdit(workAccount);

                        WorkLogModify("[ " + workAccount.workAccountId + " ]계정 고유 값 조회 중");
                        // If the user number cannot be read, the account is marked unverified, but
                        // the band list is still requested.
                        if (!chromeWorker.GetBandUserNo())
                        {
                            AddLog("[ " + workAccount.workAccountId + " ]계정의 고유 값을 가져올 수 없습니다.");
                            workAccount.isCert = false;
                        }

                        WorkLogModify("[ " + workAccount.workAccountId + " ]계정 밴드 목록 조회 중");
                        // Null means the fetch failed. An empty list counts as success, and
                        // SelectedBandList then reports that the account has no bands.
                        List<Band> bandList = chromeWorker.SetBandList();

                        if (bandList == null)
                        {
                            AddLog("[ " + workAccount.workAccountId + " ]계정의 밴드 목록을 가져올 수 없습니다.");
                            workAccount.isCert = false;
                        }
                        else
                        {
                            // The band list is bound to the UI, so it is changed on the dispatcher
                            // thread and not on this worker thread.
                            DispatcherService.Invoke(() =>
                            {
                                foreach (Band band in bandList)
                                {
                                    workAccount.workAccountBandList.Add(band);
                                }

                                workAccount.displayBand = "밴드를 선택해주세요.";
                                workAccount.workAccountBandCount = workAccount.workAccountBandList.Count.ToString();
                            });

                            AddLog("[ " + workAccount.workAccountId + " ]계정의 밴드 목록 조회 성공");
                        }
                    }
                    else
                    {
                        AddLog("[ " + workAccount.workAccountId + " ]계정 검증 실패");
                        workAccount.isCert = false;
                    }

                    // Stop is checked only between accounts, so an account already started is
                    // finished first.
                    if (Module_Main.IsWorkStop)
                        break;
                }
                // "certStop" shows the verification-stopped message. Any other value resets the
                // status text to waiting.
                WorkStateStop(Module_Main.IsWorkStop ? "certStop" : "");
            });
            // The apartment state must be set before Start. A background thread does not keep the
            // process alive when the window closes.
            Module_Main.bandWorkThread.SetApartmentState(ApartmentState.STA);
            Module_Main.bandWorkThread.IsBackground = true;
            Module_Main.bandWorkThread.Start();
        }

        // 계정의 밴드 선택 창
        public void SelectedBandList(object p)
        {
            if (Module_Main.IsBandPostWorking())
                return;

            // The command parameter is the account row whose button was pressed. Anything else
            // becomes null.
            BandWorkAccount workAccount = p as BandWorkAccount;

            if (workAccount == null)
            {
                Module_Main.ShowMessageBox("", "해당 계정의 밴드목록을 가져올 수 없습니다.");
                return;
            }

            if (!workAccount.isCert)
            {
                Module_Main.ShowMessageBox("", "계정 검증 후 밴드 목록을 가져올 수 있습니다.");
                return;
            }

            if (workAccount.workAccountBandList.Count == 0)
            {
                Module_Main.ShowMessageBox("", "해당 계정은 가입된 밴드 목록이 없습니다. 밴드 가입 후 진행 해주세요.");
                return;
            }

            // The window opens only when Module_Main._setBandListWindow holds none. ShowDialog
            // blocks until it is closed.
            if (Module_Main._setBandListWindow == null)
            {
                Module_Main._setBandListWindow = new Win_BandListBox();
                Module_Main._setBandListWindow.DataContext = new Win_BandListBoxViewModel(this, workAccount);
                Module_Main._setBandListWindow.Owner = Module_Main._mainWindow;
                Module_Main._setBandListWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                Module_Main._setBandListWindow.ShowDialog();
            }
        }

        // 등록문서 작성 (post 가 있으면 수정)
        public void WritePost(Post post)
        {
            if (Module_Main.IsBandPostWorking())
                return;

            // The editor opens only when Module_Main._writeWindow holds none, and it is shown
            // modally.
            if (Module_Main._writeWindow == null)
            {
                Module_Main._writeWindow = new Win_PostBox();
                Module_Main._writeWindow.DataContext = post == null ? new Win_PostBoxViewModel(this) : new Win_PostBoxViewModel(this, post);
                Module_Main._writeWindow.Owner = Module_Main._mainWindow;
                Module_Main._writeWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                Module_Main._writeWindow.ShowDialog();
            }
        }

        // 등록문서 선택 삭제
        public void SelectDelPost()
        {
            if (Module_Main.IsBandPostWorking() || Module_Main.IsReserveWorking())
                return;

            // A snapshot, so removing posts in the loop below does not change what is being
            // enumerated.
            var postDelList = postList.Where(post => post.isChecked).ToList();

            if (postDelList.Count == 0)
            {
                Module_Main.ShowMessageBox("", "삭제할 등록문서를 선택하십시오.");
                return;
            }

            Module_Main.ShowQuestionBox("", "선택한 등록문서를 삭제하시겠습니까?");
            if (!Module_Main.IsYesNo)
                return;

            // 계정마다 고른 문서를 기억해 두었다가 번호를 다시 매긴 뒤 이름을 새로 맞춘다.
            var selectedPosts = workList.ToDictionary(work => work, work => GetDisplayContentPost(work));

            // Display names include idx and renumbering changes them, so each account's chosen
            // post was captured as an object before anything was removed.
            foreach (var post in postDelList)
            {
                // A post with no stored entry is skipped by ?., and its list entry is still
                // removed.
                JsonController.bandPostJObject[post.tick]?.Parent.Remove();
                postList.Remove(post);
            }

            // Renumbers the remaining posts 1, 2, ... in list order.
            for (int i = 0; i < postList.Count; i++)
            {
                postList[i].idx = (i + 1).ToString();
            }

            foreach (var work in workList)
            {
                // Every account's combobox list is rebuilt from the renumbered posts.
                work.displayContentList = new ObservableCollection<string>(postList.Select(post => DisplayContentName(post)));
                // An account that chose "3 : B" gets "2 : B" after post 2 is deleted. If its own
                // post was deleted, or it had chosen none (null), the selection is cleared to "".
                work.displayContent = postList.Contains(selectedPosts[work]) ? DisplayContentName(selectedPosts[work]) : "";
            }

            // Saved once, after all removals.
            JsonController.SaveBandPostJson();
        }

        // 등록문서 전체 체크
        public void PostCheckAll()
        {
            foreach (Post post in postList)
            {
                post.isChecked = checkedPostAll;
            }
        }

        // 계정 콤보박스에 보이는 등록문서 이름 ("idx : 제목")
        public static string DisplayContentName(Post post)
        {
            // idx "3" and title "공지" give "3 : 공지". GetDisplayContentPost reads the idx back from
            // the part before " : ".
            return post.idx + " : " + post.postTitle;
        }

        // 계정이 고른 등록문서
        public Post GetDisplayContentPost(BandWorkAccount workAccount)
        {
            // An account with no selection has no post, and PostStart skips it.
            if (string.IsNullOrEmpty(workAccount.displayContent))
                return null;

            // Only the idx part is used, so the lookup relies on the names having been rebuilt
            // after any renumbering.
            string idx = workAccount.displayContent.strSplit(" : ")[0];
            // Null when no post has that idx.
            return postList.FirstOrDefault(post => post.idx == idx);
        }

        // 바로 작업 시작
        public void WorkStart()
        {
            if (Module_Main.IsBandPostWorking() || Module_Main.IsReserveWorking())
                return;

            // CheckWork shows its own message box before returning false.
            if (!CheckWork())
                return;

            // PostStart sets up the counters and progress on the calling thread and then starts
            // its own thread.
            PostStart();
        }

        // 예약 작업: 예약 시각이 되면 작업을 시작한다. 대기 중에 누르면 예약을 취소한다.
        public void ReserveWork()
        {
            // The reserve thread only waits and then hands off to PostStart's thread, so it is
            // alive only before the reserved time. Pressing the command during that wait offers to
            // cancel.
            if (Module_Main.reserveThread != null && Module_Main.reserveThread.IsAlive)
            {
                Module_Main.ShowQuestionBox("", "예약 작업을 취소하시겠습니까?");
                if (!Module_Main.IsYesNo)
                    return;

                // Nothing has been posted at this point, so the counters are left as they are and
                // only the status text is reset.
                Module_Main.reserveThread.Abort();
                AddLog("예약 작업 취소");
                WorkStateStop("");
                return;
            }

            // A live reserve thread was handled above, so only a running posting job is checked
            // here.
            if (Module_Main.IsBandPostWorking())
                return;

            DateTime reserveDate;
            // Exact 24-hour "HH:mm": "09:30" is accepted and "9:30" is rejected. With no date in
            // the text, the parsed value falls on today's date.
            if (!DateTime.TryParseExact(reserveTime, "HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out reserveDate))
            {
                Module_Main.ShowMessageBox("", "예약 시각을 HH:mm 형식으로 입력해주세요. (예: 09:30)");
                return;
            }

            // Checked after parsing, so a bad time is reported before any missing account or post.
            if (!CheckWork())
                return;

            // 지난 시각이면 다음 날 같은 시각
            if (reserveDate <= DateTime.Now)
                reserveDate = reserveDate.AddDays(1);

            // At 10:00, entering "09:30" waits until 09:30 the next day.
            AddLog("예약 작업 [ " + reserveDate.ToString("yyyy.MM.dd HH:mm") + " ] 대기 중");
            WorkLogModify("예약 작업 [ " + reserveDate.ToString("yyyy.MM.dd HH:mm") + " ] 대기 중");

            Module_Main.reserveThread = new Thread(() =>
            {
                // Polls once a second, so the start can be up to about a second late. It follows
                // the system clock, so changing the clock moves the start.
                while (DateTime.Now < reserveDate)
                {
                    Thread.Sleep(1000);
                }

                // Runs on the reserve thread. CheckWork is not repeated here, so lists changed
                // during the wait are used as they are at this moment.
                PostStart();
            });
            // A background thread, so a waiting reservation does not keep the process alive.
            Module_Main.reserveThread.IsBackground = true;
            Module_Main.reserveThread.Start();
        }

        // 작업 시작 전 확인
        private bool CheckWork()
        {
            // Only the lists are checked here. Accounts without verification, a post or checked
            // bands are skipped with a log entry in PostStart.
            if (workList.Count == 0)
            {
                Module_Main.ShowMessageBox("", "작업할 계정을 추가해주세요.");
                return false;
            }

            if (!workList.Any(work => work.isChecked))
            {
                Module_Main.ShowMessageBox("", "작업할 계정을 선택하십시오.");
                return false;
            }

            if (postList.Count == 0)
            {
                Module_Main.ShowMessageBox("", "등록문서를 추가해주세요.");
                return false;
            }

            return true;
        }

        // 체크된 계정마다 고른 등록문서를 체크된 밴드에 올린다.
        private void PostStart()
        {
            // The options are copied into the worker at each start, so a change made during a run
            // applies to the next one.
            chromeWorker.isWriteHeader = checkedWriteHeader;
            chromeWorker.textWriteHeader = textWriteHeader;
            chromeWorker.isNotComment = checkedCommentNotAllow;
            // Cleared so a stop from an earlier run does not end this one at once.
            Module_Main.IsWorkStop = false;

            // The wait counter starts at the checked bands of accounts that will actually run. For
            // example, A is verified with a post and 3 checked bands, and B is unverified with 2:
            // the result is 3.
            int workBandCnt = workList.Where(work => work.isChecked && work.isCert && GetDisplayContentPost(work) != null)
                                      .Sum(work => work.workAccountBandList.Count(band => band.isChecked));

            DispatcherService.Invoke(() =>
            {
                postWaitStateNum = workBandCnt.ToString();
            });
            // The bar moves to step two before the thread starts.
            WorkProgressControl("ing");

            Module_Main.bandWorkThread = new Thread(() =>
            {
                foreach (BandWorkAccount workAccount in workList)
                {
                    if (!workAccount.isChecked)
                        continue;

                    Post workPost = GetDisplayContentPost(workAccount);

                    // The same conditions as the count above, so the bands of skipped accounts
                    // were never added to the wait counter.
                    if (!workAccount.isCert || workPost == null || !workAccount.workAccountBandList.Any(band => band.isChecked))
                    {
                        AddLog("[ " + workAccount.workAccountId + " ]계정은 검증, 등록문서, 밴드 선택 후 작업할 수 있습니다.");
                        continue;
                    }

                    // The chosen post is put on the account for the worker to read during
                    // PostWork.
                    workAccount.workAccountContent = workPost;

                    AddLog("[ " + workAccount.workAccountId + " ]계정 등록 시작합니다.");
                    WorkFilter(workAccount);

                    // WorkFilter returns early on stop. The run then ends here without marking the
                    // account complete.
                    if (Module_Main.IsWorkStop)
                    {
                        WorkProgressControl("");
                        WorkStateStop("stop");
                        return;
                    }

                    workAccount.displayWorkAccountState = "작업완료";
                    AddLog("[ " + workAccount.workAccountId + " ]계정 등록 작업완료");
                }

                // On a normal end the status text resets to waiting and the bar shows the last
                // step.
                WorkStateStop("");
                WorkProgressControl("end");
                AddLog("작업완료");
            });
            // STA is needed because WorkFilter creates a Win_WebBrowser on this thread.
            Module_Main.bandWorkThread.SetApartmentState(ApartmentState.STA);
            Module_Main.bandWorkThread.IsBackground = true;
            Module_Main.bandWorkThread.Start();
        }

        // 한 계정의 체크된 밴드마다 글쓰기
        public void WorkFilter(BandWorkAccount workAccount)
        {
            // The number of checked bands, used for the "2/5" position text.
            int bandCnt = workAccount.workAccountBandList.Count(band => band.isChecked);
            int bandIdx = 1;

            foreach (Band band in workAccount.workAccountBandList)
            {
                if (!band.isChecked)
                    continue;

                // The current band is put on the account for the worker to read during PostWork.
                workAccount.workAccountBand = band;
                workAccount.displayWorkAccountState = bandIdx + "/" + bandCnt;

                string workText = "[ " + workAccount.workAccountId + " ]계정 [ " + band.name + " ]밴드 " + bandIdx + " / " + bandCnt;
                AddLog(workText + " 작업중");
                WorkLogModify(workText + " 작업중");

                // All CefSharp cookies are deleted before each band, so every write starts without
                // the previous browser session.
                Cef.GetGlobalCookieManager().DeleteCookies();
                chromeWorker.retryCount = 0;
                Module_Main.webBrowserView = new Win_WebBrowser(this, chromeWorker);

                // linkedUrl "1" 이 확인된 글쓰기
                if (chromeWorker.PostWork(workAccount) && chromeWorker.linkedUrl == "1")
                {
                    AddLog(workText + " 작업 성공");
                    DispatcherService.Invoke(() =>
                    {
                        // One band moves from waiting to ok. This runs on the dispatcher because
                        // the counters are bound.
                        postWaitStateNum = (int.Parse(postWaitStateNum) - 1).ToString();
                        postOkStateNum = (int.Parse(postOkStateNum) + 1).ToString();
                    });
                }
                else
                {
                    // A failure while stop is set moves all remaining waits to failed. For
                    // example, wait 4 and failed 1 become wait 0 and failed 5. The method then
                    // returns without the delay.
                    if (Module_Main.IsWorkStop)
                    {
                        AddLog("작업 정지");
                        DispatcherService.Invoke(() =>
                        {
                            postFailedStateNum = (int.Parse(postFailedStateNum) + int.Parse(postWaitStateNum)).ToString();
                            postWaitStateNum = "0";
                        });
                        workAccount.displayWorkAccountState = "작업실패";
                        return;
                    }

                    AddLog(workText + " 작업실패");
                    DispatcherService.Invoke(() =>
                    {
                        // One band moves from waiting to failed, and the loop goes on to the next
                        // band.
                        postWaitStateNum = (int.Parse(postWaitStateNum) - 1).ToString();
                        postFailedStateNum = (int.Parse(postFailedStateNum) + 1).ToString();
                    });
                }

                AddLog("작업 딜레이 [ " + workAccount.workDelay + " ] 초 후 다음 글 작성");
                WorkLogModify("작업 딜레이 [ " + workAccount.workDelay + " ] 초 후 다음 글 작성");
                // The delay follows every band, including the last one and failed ones. For
                // example, "15" gives 15000 ms.
                Thread.Sleep(int.Parse(workAccount.workDelay) * 1000);

                bandIdx++;
            }
        }

        // 로컬데이터 불러오기 (BANDWORK.json, BANDPOST.json)
        private void LoadWork()
        {
            try
            {
                // Posts are loaded before accounts because NewWorkAccount builds each account's
                // post names from postList.
                JsonController.LoadBandPostJson();

                // A new collection replaces the old one, so LogOut, which calls this again,
                // rebuilds everything from the JSON.
                postList = new ObservableCollection<Post>();

                foreach (var jsonPost in JsonController.bandPostJObject)
                {
                    Post post = new Post();
                    post.tick = jsonPost.Key;
                    // idx follows the order of the entries in the JSON object.
                    post.idx = (postList.Count + 1).ToString();
                    // A missing field throws and ends the load at that point. Entries already
                    // added stay, and the message box is shown.
                    post.postTitle = jsonPost.Value["postTitle"].ToString();
                    post.postContent = jsonPost.Value["postContent"].ToString();
                    post.postImageFolderPath = jsonPost.Value["postImageFolderPath"].ToString();
                    post.postImageCnt = jsonPost.Value["postImageCnt"].ToString();

                    // Each image keeps only its path and file name from the stored entry.
                    foreach (var jsonImage in jsonPost.Value["postImages"])
                    {
                        post.postImageList.Add(new PostImage
                        {
                            fileFullPath = jsonImage["fileFullPath"].ToString(),
                            fileName = jsonImage["fileName"].ToString()
                        });
                    }

                    postList.Add(post);
                }

                JsonController.LoadBandWorkJson();

                workList = new ObservableCollection<BandWorkAccount>();

                // Accounts are rebuilt unverified and without bands, since those are not stored.
                foreach (var jsonWork in JsonController.bandWorkJObject)
                {
                    workList.Add(NewWorkAccount(jsonWork.Key,
                        jsonWork.Value["workAccountLoginType"].ToString(),
                        jsonWork.Value["workAccountId"].ToString(),
                        jsonWork.Value["workAccountPwd"].ToString(),
                        jsonWork.Value["workDelay"].ToString()));
                }
            }
            catch (Exception)
            {
                DispatcherService.Invoke(() =>
                {
                    Module_Main.ShowMessageBox("", "PC로컬에 저장된 작업내역을 불러올 수 없습니다.");
                });
            }
        }

        // 검증된 계정의 바뀐 설정 저장
        public void WorkAccountJsonEdit(BandWorkAccount workAccount)
        {
            try
            {
                // An account whose tick has no entry makes the indexer return null, so this
                // assignment throws and the failure is logged below.
                JsonController.bandWorkJObject[workAccount.tick]["workAccountLoginType"] = workAccount.workAccountLoginType;
                JsonController.bandWorkJObject[workAccount.tick]["workAccountId"] = workAccount.workAccountId;
                JsonController.bandWorkJObject[workAccount.tick]["workAccountPwd"] = workAccount.workAccountPwd;
                JsonController.bandWorkJObject[workAccount.tick]["workDelay"] = workAccount.workDelay;

                JsonController.SaveBandWorkJson();
            }
            catch (ThreadAbortException)
            {
                return;
            }
            catch (Exception)
            {
                AddLog("[ " + workAccount.workAccountId + " ]계정의 변경된 작업 세팅을 로컬데이터에 수정 실패하였습니다.");
            }
        }

        // 프로그래스바 컨트롤
        public void WorkProgressControl(string status)
        {
            DispatcherService.Invoke(() =>
            {
                // Three states. Any other string, including "", resets to step one.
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
                    workProgressBarBlock2 = "White";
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

        // 작업 상태 표시 초기화
        public void WorkStateStop(string type)
        {
            // "stop" and "certStop" show their messages. Anything else resets to the waiting text.
            if (type.Equals("stop"))
                WorkLogModify("작업 정지");
            else if (type.Equals("certStop"))
                WorkLogModify("검증 작업 정지");
            else
                WorkLogModify("");
        }

        // 로그 추가
        // workResultText is a new string after each entry, so the lock takes a fixed object.
        private readonly object workResultLock = new object();
        /// <summary>
        /// Called from worker threads. += reads and replaces the whole string, so the lock keeps
        /// two appends from losing one entry.
        /// </summary>
        public void AddLog(string Text)
        {
            lock (workResultLock)
            {
                // Each entry is stamped with the time in yyyy.MM.dd HH:mm:ss format and ends with
                // CRLF.
                workResultText += "[ " + DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss") + " ] " + Text + "\r\n";
            }
        }

        // 작업상태창 수정
        public void WorkLogModify(string text = "")
        {
            DispatcherService.Invoke(() =>
            {
                // Empty text resets both the waiting message and its grey colour. Other text
                // changes only the message, and the colour is left as it is.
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

        // 로그아웃
        public void LogOut()
        {
            // Both job threads are stopped before the inputs and counters are reset.
            if (Module_Main.bandWorkThread != null && Module_Main.bandWorkThread.IsAlive)
                Module_Main.bandWorkThread.Abort();

            if (Module_Main.reserveThread != null && Module_Main.reserveThread.IsAlive)
                Module_Main.reserveThread.Abort();

            accountId = string.Empty;
            accountPwd = string.Empty;
            selectLoginType = "타입";
            workDelay = "15";
            reserveTime = string.Empty;

            postWaitStateNum = "0";
            postFailedStateNum = "0";
            postOkStateNum = "0";

            WorkProgressControl("");
            WorkLogModify("");
            workResultText = string.Empty;

            // Reloads both lists from the JSON, which drops verification state, bands and chosen
            // posts.
            LoadWork();
        }

        #endregion
    }
}
