/*
 * Backs a page that keeps login accounts, verifies each one through a shared browser worker, loads
 * its bands, collects posts from a band or from a folder of text files, and posts the checked
 * posts to the checked bands. Account rows persist as JSON objects keyed by each row's tick in
 * Helper.JsonController.bandBackWorkJObject; LoadWork rebuilds them, and add, edit and delete keep
 * them updated. Jobs run on Module_Main.bandBackWorkThread, build Win_WebBrowser views and call
 * into backChromeWorker, whose flags are reset before a call and read after it.
 * Module_Main.IsWorkStop is cleared when a job starts and read between steps, and worker threads
 * hand changes to bound lists and counters to DispatcherService.Invoke.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Windows.Input;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Windows;
using SnsPro.BandWorkers;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Text;
using SnsPro.Models;
using SnsPro.Utils;
using SnsPro.Windows;
using HtmlAgilityPack;
using CefSharp;

namespace SnsPro.ViewModels
{
    /// <summary>
    /// Holds both the JSON-backed account list and the in-memory post list for the page;
    /// backChromeWorker and the band list dialog's view model are each built with this instance.
    /// </summary>
    public class BandBackPostWorkViewModel : ObservableObject, IPageViewModel
    {
        private MainWindowViewModel mainWindowViewModel;

        /// <summary>
        /// Fixed page identifier, the same text for every instance.
        /// </summary>
        public string Name { get { return "BandBackPostWorkViewModel"; } }
        /// <summary>
        /// One worker serves every job on this page. Its isCheckedEnd, retryCount, linkedUrl and
        /// parsedUrl fields carry state between a call and the code that reads them afterwards, so
        /// two jobs running at once would share them. The commands return early while
        /// Module_Main.IsBandBackWorking() is true, and this field stays null until the
        /// constructor's last step.
        /// </summary>
        public BackChromeWork backChromeWorker = null;

        #region

        // 콤보박스 로그인타입 리스트
        protected ObservableCollection<string> _loginTypeList = new ObservableCollection<string>();
        // 작업할 계정 리스트
        protected ObservableCollection<BandWorkAccount> _backWorkList = new ObservableCollection<BandWorkAccount>();
        // 검증된 리스트만
        protected ObservableCollection<string> _importAccountList = new ObservableCollection<string>();
        // 작업할 계정의 밴드 리스트
        protected ObservableCollection<string> _accountBandList = new ObservableCollection<string>();
        // 백업할 게시글 리스트
        protected ObservableCollection<Post> _postList = new ObservableCollection<Post>();
        // 작업 딜레이 리스트
        protected ObservableCollection<string> _workDelayList = new ObservableCollection<string>();

        /// <summary>
        /// Post whose link ContentDetail opens. It is replaced only when a non-null Post arrives as
        /// the command parameter, so a null parameter reuses the previous one.
        /// </summary>
        protected Post _selectPost = null;
        // 선택된 밴드
        private string _selectBand = "";
        // 선택된 로그인타입
        private string _selectLoginType = "";
        // 작업로그
        private string _workLogText = "작업 대기 중입니다.";
        /// <summary>
        /// Grey colour for the idle status text. WorkLogModify writes it back only when it resets
        /// to the idle message, not for other messages.
        /// </summary>
        private string _workLogTextForeground = "#b4b4b4";
        // 프로그래스바 이미지소스
        private string _workProgressBarSource = "/Resources/Img_process_step01.png";
        /// <summary>
        /// Step colours for the progress strip: "White" marks a step reached and "#61677e" a step
        /// not yet reached, as WorkProgressControl and LogOut set them.
        /// </summary>
        private string _workProgressBarBlock1 = "White";
        private string _workProgressBarBlock2 = "#61677e";
        private string _workProgressBarBlock3 = "#61677e";
        // 글쓰기 상태값
        private string _postOkStateNum = "0";
        private string _postWaitStateNum = "0";
        private string _postFailedStateNum = "0";
        // 추가할 계정 정보
        private string _accountId = "";
        private string _accountPwd = "";

        // 추가옵션 박스
        private string _optionBoxVisible = "Hidden";
        // 작업할 밴드계정 밴드 목록 width
        private string _workAccountBandWidth = "240";
        // 작업로그 text
        private string _workResultText = "";
        // 촥업할 계정 전체체크 체크유무
        private bool _checkedBackWorkAccountAll = false;
        // 다른밴드에 올리기 체크유무
        private bool _checkedAnotherBand = false;
        // 댓글수집 불가능 체크 유무
        private bool _checkedCommentNotAllow = false;
        // 글 전체 체크 유무
        private bool _checkedPostAll = false;
        // 작업 딜레이
        private string _workDelay = "";
        // 선택된 계정 셋팅
        private string _selectAccount = "";

        #endregion

        #region

        /// <summary>
        /// Order matters here. loginTypeList and workDelayList are filled before LoadWork because
        /// every loaded row takes a Clone() of each, and backChromeWorker is made last, after the
        /// saved accounts are in place.
        /// </summary>
        public BandBackPostWorkViewModel(MainWindowViewModel main)
        {
            mainWindowViewModel = main;

            loginTypeList.Clear();

            // The first entry, "타입", is a placeholder rather than a login type. It is the initial
            // selection, and WorkAccountAdd refuses to add an account while it is chosen.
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
                // Only multiples of five are kept, which gives twelve entries from "5" to "60".
                // They are seconds, and the posting loops multiply them by 1000 for Thread.Sleep.
                if ((idx % 5) == 0)
                {
                    workDelayList.Add(idx.ToString());
                }
            }

            // "15" is one of the listed values, so the delay combo box opens on a real entry.
            // LogOut restores the same default.
            workDelay = "15";

            // LoadWork assigns a new collection through the backWorkList setter, which raises the
            // change notice, so bindings follow the replacement.
            LoadWork();

            backChromeWorker = new BackChromeWork(this);
        }

        public ObservableCollection<string> loginTypeList { get { return _loginTypeList; } set { _loginTypeList = value; OnPropertyChanged("loginTypeList"); } }
        public ObservableCollection<BandWorkAccount> backWorkList { get { return _backWorkList; } set { _backWorkList = value; OnPropertyChanged("backWorkList"); } }
        public ObservableCollection<string> importAccountList { get { return _importAccountList; } set { _importAccountList = value; OnPropertyChanged("importAccountList"); } }
        public ObservableCollection<string> accountBandList { get { return _accountBandList; } set { _accountBandList = value; OnPropertyChanged("accountBandList"); } }
        public ObservableCollection<Post> postList { get { return _postList; } set { _postList = value; OnPropertyChanged("postList"); } }
        public ObservableCollection<string> workDelayList { get { return _workDelayList; } set { _workDelayList = value; OnPropertyChanged("workDelayList"); } }

        public Post selectPost { get { return _selectPost; } set { _selectPost = value; OnPropertyChanged("selectPost"); } }
        /// <summary>
        /// Holds a band entry in the form "n : name", where n is the band's 1-based position in the
        /// account's list. ImportBandPost turns n back into an index, so the format must stay as
        /// GetAccountBand builds it.
        /// </summary>
        public string selectBand { get { return _selectBand; } set { _selectBand = value; OnPropertyChanged("selectBand"); } }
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
        public string optionBoxVisible { get { return _optionBoxVisible; } set { _optionBoxVisible = value; OnPropertyChanged("optionBoxVisible"); } }
        public string workAccountBandWidth { get { return _workAccountBandWidth; } set { _workAccountBandWidth = value; OnPropertyChanged("workAccountBandWidth"); } }
        public string workResultText { get { return _workResultText; } set { _workResultText = value; OnPropertyChanged("workResultText"); } }
        public bool checkedBackWorkAccountAll { get { return _checkedBackWorkAccountAll; } set { _checkedBackWorkAccountAll = value; RaisePropertyChanged("checkedBackWorkAccountAll"); } }
        public bool checkedAnotherBand { get { return _checkedAnotherBand; } set { _checkedAnotherBand = value; RaisePropertyChanged("checkedAnotherBand"); } }
        public bool checkedCommentNotAllow { get { return _checkedCommentNotAllow; } set { _checkedCommentNotAllow = value; RaisePropertyChanged("checkedCommentNotAllow"); } }
        public bool checkedPostAll { get { return _checkedPostAll; } set { _checkedPostAll = value; RaisePropertyChanged("checkedPostAll"); } }
        public string workDelay { get { return _workDelay; } set { _workDelay = value; OnPropertyChanged("workDelay"); } }
        /// <summary>
        /// GetAccountBand runs before the change notice, so by the time the UI sees the new account
        /// its band list is rebuilt and selectBand points at the first band. Setting an empty
        /// string clears both.
        /// </summary>
        public string selectAccount { get { return _selectAccount; } set { _selectAccount = value; GetAccountBand(_selectAccount); OnPropertyChanged("selectAccount"); } }

        #endregion

        #region 명령어

        /// <summary>
        /// Every command on this page follows this pattern: a RelayCommand is built on the first
        /// read of the property and cached in its field, so bindings keep one instance.
        /// </summary>
        private ICommand _AccountBandListCommand;
        public ICommand AccountBandListCommand
        {
            get
            {
                if (_AccountBandListCommand == null)
                {
                    _AccountBandListCommand = new RelayCommand(param => AccountBandListChecker());
                }
                return _AccountBandListCommand;
            }
        }

        private ICommand _ImportAccountCommand;
        public ICommand ImportAccountCommand
        {
            get
            {
                if (_ImportAccountCommand == null)
                {
                    _ImportAccountCommand = new RelayCommand(param => ImportAccountChecker());
                }
                return _ImportAccountCommand;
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

        private ICommand _CheckedBackWorkAccountAllCommand;
        public ICommand CheckedBackWorkAccountAllCommand
        {
            get
            {
                if (_CheckedBackWorkAccountAllCommand == null)
                {
                    _CheckedBackWorkAccountAllCommand = new RelayCommand(param => BackWorkAccountCheckAll());
                }
                return _CheckedBackWorkAccountAllCommand;
            }
        }

        private ICommand _SelectContentFileCommand;
        public ICommand SelectContentFileCommand
        {
            get
            {
                if (_SelectContentFileCommand == null)
                {
                    _SelectContentFileCommand = new RelayCommand(param => ContentFileAdd());
                }
                return _SelectContentFileCommand;
            }
        }

        private ICommand _SelectDelContentCommand;
        public ICommand SelectDelContentCommand
        {
            get
            {
                if (_SelectDelContentCommand == null)
                {
                    _SelectDelContentCommand = new RelayCommand(param => SelDelContent());
                }
                return _SelectDelContentCommand;
            }
        }

        private ICommand _ImportBandPostCommand;
        public ICommand ImportBandPostCommand
        {
            get
            {
                if (_ImportBandPostCommand == null)
                {
                    _ImportBandPostCommand = new RelayCommand(param => ImportBandPost());
                }
                return _ImportBandPostCommand;
            }
        }

        private ICommand _ContentDetailCommand;
        public ICommand ContentDetailCommand
        {
            get
            {
                if (_ContentDetailCommand == null)
                {
                    // Passes the command parameter through, so a button inside a post row can hand
                    // its own Post to ContentDetail.
                    _ContentDetailCommand = new RelayCommand(param => ContentDetail(param));
                }
                return _ContentDetailCommand;
            }
        }

        private ICommand _OptionBoxCloseCommand;
        public ICommand OptionBoxCloseCommand
        {
            get
            {
                if (_OptionBoxCloseCommand == null)
                {
                    // Always passes "Visible", which OptionVisiblity treats as the closing case,
                    // so this command can only hide the option box.
                    _OptionBoxCloseCommand = new RelayCommand(param => OptionVisiblity("Visible"));
                }
                return _OptionBoxCloseCommand;
            }
        }

        private ICommand _WorkOptionCommand;
        public ICommand WorkOptionCommand
        {
            get
            {
                if (_WorkOptionCommand == null)
                {
                    // Passes the current visibility, which makes it a toggle. "Hidden" opens the
                    // box unless a job is running, and "Visible" closes it.
                    _WorkOptionCommand = new RelayCommand(param => OptionVisiblity(optionBoxVisible));
                }
                return _WorkOptionCommand;
            }
        }

        private ICommand _WorkResultSaveCommand;
        public ICommand WorkResultSaveCommand
        {
            get
            {
                if (_WorkResultSaveCommand == null)
                {
                    _WorkResultSaveCommand = new RelayCommand(param => WorkResultSave());
                }
                return _WorkResultSaveCommand;
            }
        }

        private ICommand _AllDelWorkCommand;
        public ICommand AllDelWorkCommand
        {
            get
            {
                if (_AllDelWorkCommand == null)
                {
                    _AllDelWorkCommand = new RelayCommand(param => AllDelWork());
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
                    _SelectDelWorkCommand = new RelayCommand(param => SelectDelWork());
                }
                return _SelectDelWorkCommand;
            }
        }

        private ICommand _SelectFileCommand;
        public ICommand SelectFileCommand
        {
            get
            {
                if (_SelectFileCommand == null)
                {
                    _SelectFileCommand = new RelayCommand(param => SelectFile());
                }
                return _SelectFileCommand;
            }
        }

        private ICommand _DataLocalImportCommand;
        public ICommand DataLocalImportCommand
        {
            get
            {
                if (_DataLocalImportCommand == null)
                {
                    _DataLocalImportCommand = new RelayCommand(param => DataLocalImport());
                }
                return _DataLocalImportCommand;
            }
        }

        private ICommand _DataLocalSaveCommand;
        public ICommand DataLocalSaveCommand
        {
            get
            {
                if (_DataLocalSaveCommand == null)
                {
                    _DataLocalSaveCommand = new RelayCommand(param => DataLocalSave());
                }
                return _DataLocalSaveCommand;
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

        private ICommand _WorkAccountAddCommand;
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

        private ICommand _SelectedBandListCommand;
        public ICommand SelectedBandListCommand
        {
            get
            {
                if (_SelectedBandListCommand == null)
                {
                    // The parameter is expected to be the row's BandWorkAccount; anything else
                    // reaches SelectedBandList as null after the as cast.
                    _SelectedBandListCommand = new RelayCommand(param => SelectedBandList(param));
                }
                return _SelectedBandListCommand;
            }
        }
        /// <summary>
        /// View model of the most recently opened band list dialog, built from this page and the
        /// chosen account.
        /// </summary>
        public Win_BandListBoxViewModel _win_BandListBox;
        /// <summary>
        /// Guards run in order: no running job, a BandWorkAccount parameter, a verified account,
        /// and at least one band. The modal band list dialog opens only after all of them pass.
        /// </summary>
        public void SelectedBandList(object p)
        {
            if (Module_Main.IsBandBackWorking())
                return;

            BandWorkAccount backWorkAccount = null;

            if (p != null)
            {
                backWorkAccount = p as BandWorkAccount;
            }

            if (backWorkAccount == null)
            {
                Module_Main.ShowMessageBox("", "해당 계정의 밴드목록을 가져올 수 없습니다.");
                return;
            }

            if (!backWorkAccount.isCert)
            {
                Module_Main.ShowMessageBox("", "계정 검증 후 밴드 목록을 가져올 수 있습니다.");
                return;
            }

            if (backWorkAccount.workAccountBandList.Count == 0)
            {
                Module_Main.ShowMessageBox("", "해당 계정은 가입된 밴드 목록이 없습니다. 밴드 가입 후 진행 해주세요.");
                return;
            }

            // The dialog opens only when Module_Main._setBandListWindow is null; when a window is
            // recorded there, the click does nothing. ShowDialog blocks this call until the dialog
            // closes.
            if (Module_Main._setBandListWindow == null)
            {
                Window window = new Win_BandListBox();
                Module_Main._setBandListWindow = window;
                _win_BandListBox = new Win_BandListBoxViewModel(this, backWorkAccount);
                Module_Main._setBandListWindow.DataContext = _win_BandListBox;
                Module_Main._setBandListWindow.Owner = Module_Main._mainWindow;
                Module_Main._setBandListWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                Module_Main._setBandListWindow.ShowDialog();
            }
        }

        /// <summary>
        /// Starts a verification job for the checked accounts on a background thread. Each account
        /// is verified in list order by WorkFilter("cert"), which also reads the account's user
        /// number and band list.
        /// </summary>
        public void AccountCert()
        {
            if (Module_Main.IsBandBackWorking())
                return;

            if (backWorkList.Count == 0)
            {
                Module_Main.ShowMessageBox("", "검증할 계정을 추가해주세요.");
                return;
            }

            // This filtered copy only decides whether anything is checked. The thread walks the
            // live backWorkList and reads isChecked again for each row.
            var workChecker = backWorkList.Where(work => work.isChecked).Clone();

            if (workChecker.Count() == 0)
            {
                Module_Main.ShowMessageBox("", "검증할 계정을 선택하십시오.");
                return;
            }

            // Module_Main.bandBackWorkThread holds the running job, and LogOut aborts it from
            // there.
            Module_Main.bandBackWorkThread = new Thread(() =>
            {
                // Cleared inside the thread so that a stop request left over from an earlier job
                // does not end this one.
                Module_Main.IsWorkStop = false;

                foreach (BandWorkAccount workAccount in backWorkList)
                {
                    if (!workAccount.isChecked)
                        continue;

                    AddLog("[ " + workAccount.workAccountId + " ]계정 검증 진행합니다.");
                    WorkLogModify("[ " + workAccount.workAccountId + " ]계정 검증 중");
                    // The worker's end flag and retry counter are reset for each account, so a
                    // value left by the previous account cannot end or shorten this one.
                    backChromeWorker.isCheckedEnd = false;
                    backChromeWorker.retryCount = 0;
                    // 보이지 않는 웹브라우저
                    Module_Main.webBrowserView = new Win_WebBrowser(this, backChromeWorker, false);
                    WorkFilter("cert", workAccount);

                    // The stop flag is read only after an account finishes, so a stop takes effect
                    // at the next account boundary.
                    if (Module_Main.IsWorkStop)
                        break;
                }
                // Runs after the loop on both a normal end and a stop, returning the status line
                // to the idle text.
                WorkStateStop("");
            });
            // Apartment state must be set before Start. The thread builds Win_WebBrowser views,
            // and WPF objects need an STA thread. IsBackground lets the process exit without
            // waiting for the job.
            Module_Main.bandBackWorkThread.SetApartmentState(ApartmentState.STA);
            Module_Main.bandBackWorkThread.IsBackground = true;
            Module_Main.bandBackWorkThread.Start();
        }

        // 계정 추가
        public void WorkAccountAdd()
        {
            // Checks run in order: id, password, then a real login type. An empty id is therefore
            // reported first even when everything else is also empty.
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
            else
            {
                if (backWorkList.Count > 0)
                {
                    // Duplicates are matched on the id alone with a case-sensitive Equals, so the
                    // same id with another login type is still refused.
                    foreach (BandWorkAccount backWorkAccount in backWorkList)
                    {
                        if (backWorkAccount.workAccountId.Equals(accountId))
                        {
                            Module_Main.ShowMessageBox("", "이미 추가된 계정입니다.");
                            return;
                        }
                    }
                }

                BandWorkAccount newBackWorkAccount = new BandWorkAccount();
                // The tick string becomes the key of this account's JSON property, and later edits
                // and deletes find the entry by it.
                newBackWorkAccount.tick = DateTime.Now.Ticks.ToString();
                // idx is the 1-based display position; with 3 rows the new one gets "4".
                // SelectDelWork renumbers after removals so the values stay 1 to n.
                newBackWorkAccount.idx = (backWorkList.Count + 1).ToString();
                newBackWorkAccount.workAccountId = accountId;
                newBackWorkAccount.workAccountPwd = accountPwd;
                newBackWorkAccount.workAccountLoginType = selectLoginType;
                // Each row carries its own login type and delay lists, so a row's combo boxes can
                // be set per account.
                newBackWorkAccount.workAccountLoginTypeList = loginTypeList.Clone();
                newBackWorkAccount.workDelayList = workDelayList.Clone();
                newBackWorkAccount.workDelay = workDelay;

                // backWorkAccount 로컬 저장
                BackWorkAccountJsonSave(newBackWorkAccount);

                // The row is added only after the JSON save returns, so a save that throws leaves
                // the visible list unchanged.
                backWorkList.Add(newBackWorkAccount);

                // Only the id and password boxes are cleared; the chosen login type and delay stay
                // for the next entry.
                accountId = string.Empty;
                accountPwd = string.Empty;
            }
        }

        // csv파일 저장
        public void Save(List<BandWorkAccount> workAccountList, string fileName)
        {
            // Writes each account as one "loginType,id,password,delay" line, the column order
            // DataLocalImport reads back. The file goes on the desktop under the given name plus
            // ".csv", written with Encoding.Default. FileMode.Create replaces an existing file,
            // and the caller's name carries only the minute, so two saves within one minute leave
            // only the second.
            SaveFileDialog objSaveFileDlg = new SaveFileDialog();

            objSaveFileDlg.Filter = "csv File|*.csv";
            objSaveFileDlg.FilterIndex = 1;

            //경로 가져오기
            string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            //경로 결합하기
            string filename = desktopPath + "\\" + fileName;

            // 파일 만들기
            FileStream fs = new FileStream(filename + ".csv", System.IO.FileMode.Create, System.IO.FileAccess.Write);

            // 파일에 대한 스트림 라이터 생성하기
            StreamWriter writer = new System.IO.StreamWriter(fs, Encoding.Default);

            try
            {
                if (objSaveFileDlg.FilterIndex == 1)
                {
                    int nCnt = 0;
                    // 파일에 쓰기
                    foreach (BandWorkAccount workAccount in workAccountList)
                    {
                        nCnt += 1;
                        string strData = string.Empty;

                        string loginType = workAccount.workAccountLoginType;
                        string idData = workAccount.workAccountId;
                        string pwData = workAccount.workAccountPwd;
                        string dlData = workAccount.workDelay;

                        strData = loginType + "," + idData + "," + pwData + "," + dlData;

                        strData += "\n";
                        writer.Write(strData);
                    }
                }

                // Save runs on Module_Main.saveThread, so the success message is marshalled to the
                // UI through DispatcherService.
                DispatcherService.Invoke(() =>
                {
                    Module_Main.ShowMessageBox("", "바탕화면에 저장 완료되었습니다.");
                });
            }
            catch (Exception er)
            {
                Module_Main.ShowMessageBox("저장에 실패하였습니다 잠시후 다시시도해주세요.", er.ToString());
            }
            finally
            {
                // Closing the writer before the stream flushes its buffer into the file. The
                // finally block runs on success and on failure alike.
                writer.Close();
                fs.Close();
            }
        }

        // 작업 데이터 로컬저장
        public void DataLocalSave()
        {
            // Returns early while a job is running or another save is alive.
            // Module_Main.saveThread is shared with PostDataLocalSave, so only one save of either
            // kind runs at a time.
            if (Module_Main.IsBandBackWorking())
                return;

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
                // The rows are copied at the start of the thread, so edits made while the file is
                // being written do not reach it.
                List<BandWorkAccount> workAccountList = backWorkList.ToList().Clone();
                // The name joins a yyyyMMddhhmm stamp with the row count; three rows end it with
                // "_3개", and Save appends ".csv".
                string fileName = "[ 밴드등록기_백업탭_" + DateTime.Now.ToString("yyyyMMddhhmm") + " ] 로컬데이터_" + workAccountList.Count.ToString() + "개";
                Save(workAccountList, fileName);
                AddLog("작업 데이터 저장 완료하였습니다.");
            });
            // A background thread does not keep the process alive, so closing the program can cut
            // a save short.
            Module_Main.saveThread.IsBackground = true;
            Module_Main.saveThread.Start();
        }

        private ICommand _PostDataLocalSaveCommand;
        public ICommand PostDataLocalSaveCommand
        {
            get
            {
                if (_PostDataLocalSaveCommand == null)
                {
                    _PostDataLocalSaveCommand = new RelayCommand(param => PostDataLocalSave());
                }
                return _PostDataLocalSaveCommand;
            }
        }

        // 게시글 로컬 저장
        public void PostDataLocalSave()
        {
            // Saves every post, checked or not, into a new desktop folder. Each post gets one
            // numbered text file and one numbered subfolder, and the subfolder also holds the post
            // text and its downloaded images.
            if (Module_Main.IsBandBackWorking())
                return;

            if (Module_Main.saveThread != null && Module_Main.saveThread.IsAlive)
            {
                Module_Main.ShowMessageBox("", "작업 데이터를 로컬에 저장 중입니다. 잠시 후 시도해주세요.");
                return;
            }

            if (postList.Count == 0)
            {
                Module_Main.ShowMessageBox("", "로컬에 저장할 밴드 게시글이 없습니다.");
                return;
            }

            // The copy is taken on the UI thread before the worker starts, so later changes to
            // postList do not affect this save.
            var savePostList = postList.ToList().Clone();

            AddLog("밴드 게시글 " + savePostList.Count.ToString() + "개 PC저장 진행합니다.");
            AddLog("저장할 파일 수가 대량일 경우 작업이 오래걸립니다. 완료 메세지가 뜰 때까지 기다려주세요.");

            Module_Main.saveThread = new Thread(() =>
            {
                try
                {
                    // The stamp includes seconds, so saves started in different seconds write to
                    // different folders.
                    string folderName = "[ 밴드등록기_백업탭_" + DateTime.Now.ToString("yyyyMMddhhmmss") + " ] 밴드게시글_" + savePostList.Count.ToString() + "개";
                    string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + "\\" + folderName;
                    DirectoryInfo workDi = new DirectoryInfo(folderPath);

                    if (!workDi.Exists)
                        workDi.Create();

                    // i is used and then incremented inside the message, so the first post shows
                    // as 1 of n.
                    int i = 1;
                    foreach (Post post in savePostList)
                    {
                        WorkLogModify("게시글 ( " + (i++) + " / " + savePostList.Count + " ) - 저장 중");

                        string downPath = string.Empty;

                        // Numbers come from counting the files already in the top folder. For the
                        // first post it holds none, giving subfolder "1" and top file "1.txt". For
                        // the second it holds 1.txt, giving subfolder "2" and "2.txt". The
                        // subfolder name is taken before the top file is written, which keeps both
                        // numbers equal.
                        DirectoryInfo di = new DirectoryInfo(downPath = folderPath + "\\" + (workDi.GetFiles().Length + 1).ToString());
                        if (!di.Exists)
                            di.Create();

                        File.WriteAllText(folderPath + "\\" + (workDi.GetFiles().Length + 1) + ".txt", post.postContent);
                        // The new subfolder starts empty, so the post text lands there as 1.txt
                        // and image numbering follows it.
                        File.WriteAllText(downPath + "\\" + (di.GetFiles().Length + 1) + ".txt", post.postContent);

                        post.postContent += "\n";

                        // Each line is trimmed, which also drops the carriage return of CRLF text
                        // before the brace test.
                        foreach (string str in post.postContent.Split('\n'))
                        {
                            string chk = str.Trim();

                            if (string.IsNullOrEmpty(chk))
                                continue;


                            // Only a line wholly wrapped in braces, such as "{...}", is taken as
                            // an image address; other lines are skipped.
                            if (chk.IndexOf('{') == 0 && chk.IndexOf('}') == (chk.Length - 1))
                            {
                                string fileChk = string.Empty;
                                string returnPath = string.Empty;

                                fileChk = chk.Substring(chk.Replace("{", "").Replace("}", "").Trim().IndexOf('/'));
                                if (fileChk.Contains("."))
                                    fileChk = fileChk.Substring(fileChk.LastIndexOf('.') + 1);
                                // The extension is cut at the query string. Example: "jpg?type=w"
                                // becomes "jpg".
                                if (fileChk.Contains("?"))
                                    fileChk = fileChk.Split('?')[0].Replace(".", "").Trim();

                                // The image name is the subfolder's current file count plus the
                                // extension. With only the text file present, the first image is
                                // named with 1, for example 1.jpg.
                                returnPath = di.GetFiles().Length + "." + fileChk;

                                // Url is the braced line with the braces removed and trimmed; File
                                // is the full target path inside the post's subfolder.
                                Dictionary<string, string> parameters = new Dictionary<string, string>()
                                {
                                    { "Url",  chk.Replace("{", "").Replace("}", "").Trim() },
                                    { "File", downPath + "\\" + returnPath }
                                };

                                // The download is handed to Helper.WebController.DownImage with
                                // these two values.
                                Helper.WebController.DownImage(parameters, null);
                            }
                        }
                    }

                    AddLog("밴드 게시글 저장 완료되었습니다.");
                }
                catch (Exception e)
                {
                    // The try wraps the whole loop, so any exception stops the remaining posts.
                    // The log line and message go through the dispatcher because this code runs on
                    // the save thread.
                    DispatcherService.Invoke(() =>
                    {
                        AddLog("밴드 게시글 저장 실패되었습니다.");
                        Module_Main.ShowMessageBox("", "게시글 저장을 실패하였습니다. => " + e.ToString());
                    });
                }
            });
            Module_Main.saveThread.IsBackground = true;
            Module_Main.saveThread.Start();
        }

        // 작업 목록 로컬 불러오기
        public void DataLocalImport()
        {
            // Reads account rows from a file on Module_Main.fileThread, which SelectFile also
            // uses, so only one import runs at a time. Each line needs at least four comma fields,
            // in the order Save writes them.
            if (Module_Main.IsBandBackWorking())
                return;

            if (Module_Main.fileThread != null && Module_Main.fileThread.IsAlive)
            {
                Module_Main.ShowMessageBox("", "파일을 불러오는 중입니다. 잠시 후 시도해주세요.");
                return;
            }

            Module_Main.fileThread = new Thread(() =>
            {
                var textLines = Module_Main.OpenFile("파일이 열려있거나 파일형식이 맞지 않습니다.", true);

                if (textLines == null || textLines.Count == 0)
                {
                    return;
                }

                foreach (string textLine in textLines)
                {
                    // Lines without a comma or with fewer than four fields are skipped silently,
                    // and fields beyond the fourth are ignored. For example "휴대폰,user1,pass1,20"
                    // gives login type 휴대폰, id user1, password pass1 and a 20-second delay.
                    if (!textLine.Contains(","))
                        continue;
                    if (textLine.Split(',').Length < 4)
                        continue;

                    string loginType = textLine.Split(',')[0];
                    string id = textLine.Split(',')[1];
                    string pw = textLine.Split(',')[2];
                    // A delay that is not a number takes the current setting, as the text import does.
                    string dl = int.TryParse(textLine.Split(',')[3], out _) ? textLine.Split(',')[3] : workDelay;

                    // An id already in backWorkList, matched case-sensitively, is skipped, so
                    // importing the same file a second time adds nothing.
                    if (backWorkList.Count > 0)
                    {
                        bool isChk = false;
                        foreach (BandWorkAccount check in backWorkList)
                        {
                            if (check.workAccountId.Equals(id))
                            {
                                isChk = true;
                                break;
                            }
                        }

                        if (isChk)
                            continue;
                    }

                    BandWorkAccount workAccount = new BandWorkAccount();
                    // The list grows by one per line, so lines read within one clock tick still
                    // get different keys.
                    workAccount.tick = (DateTime.Now.Ticks + backWorkList.Count).ToString();
                    // idx follows the current list length, so imported rows continue the numbering
                    // after the existing rows.
                    workAccount.idx = (backWorkList.Count + 1).ToString();
                    workAccount.workAccountId = id;
                    workAccount.workAccountPwd = pw;
                    workAccount.workAccountLoginType = loginType;
                    workAccount.workAccountLoginTypeList = loginTypeList.Clone();
                    workAccount.workDelayList = workDelayList.Clone();
                    workAccount.workDelay = dl;

                    // backpostwork json저장
                    BackWorkAccountJsonSave(workAccount);

                    // The list is bound to the UI, so this worker thread hands the add to the
                    // dispatcher. The JSON entry was already saved above.
                    DispatcherService.Invoke(() =>
                    {
                        backWorkList.Add(workAccount);
                    });
                }
                AddLog("작업 데이터 불러오기 완료하였습니다.");
            });
            // ApartmentState is set before Start. The thread calls Module_Main.OpenFile, and
            // IsBackground lets the program exit during an import.
            Module_Main.fileThread.ApartmentState = ApartmentState.STA;
            Module_Main.fileThread.IsBackground = true;
            Module_Main.fileThread.Start();
        }

        // backWorkAccount 로컬저장
        public void BackWorkAccountJsonSave(BandWorkAccount backWorkAccount)
        {
            // Null is ignored. Otherwise the four saved fields become a JObject added under the
            // row's tick, and the whole store is written at once. JObject.Add throws when a
            // property with that name already exists, so tick keys must be unique.
            if (backWorkAccount == null)
                return;

            JObject jObject = new JObject();
            jObject.Add("workAccountLoginType", backWorkAccount.workAccountLoginType);
            jObject.Add("workAccountId", backWorkAccount.workAccountId);
            jObject.Add("workAccountPwd", backWorkAccount.workAccountPwd);
            jObject.Add("workDelay", backWorkAccount.workDelay);

            Helper.JsonController.bandBackWorkJObject.Add(new JProperty(backWorkAccount.tick, jObject));
            Helper.JsonController.SaveBandBackWorkJson();
        }

        // csv/txt파일 불러오기
        public void SelectFile()
        {
            // Imports accounts from a text file with comma or tab separators on
            // Module_Main.fileThread. A help message is shown before the file is chosen.
            if (Module_Main.IsBandBackWorking())
                return;

            if (Module_Main.fileThread != null && Module_Main.fileThread.IsAlive)
            {
                Module_Main.ShowMessageBox("", "파일을 불러오는 중입니다. 잠시 후 시도해주세요.");
                return;
            }

            Module_Main.fileThread = new Thread(() =>
            {
                Module_Main.ShowMessageBox("", "TXT파일형식을 지원하며 (아이디, 비밀번호, 타입은 [,]따음표 및 [TAB] 구분 아이디와 아이디는 엔터로 구분). " +
                    "\r\n예: 아이디,비밀번호,타입 다음 아이디는 줄바꾸고 다시 입력 하면됩니다." +
                    "\r\n 타입은 휴대폰, 이메일, 네이버, 페이스북, 애플 입니다.");

                var textLines = Module_Main.OpenFile("파일이 열려있거나 파일형식이 맞지 않습니다." +
                    "\r\n■텍스트파일(.txt)일 경우 쉼표(,)로 구분합니다" +
                    "\r\n아이디1,비밀번호1,타입1" +
                    "\r\n아이디1,비밀번호1,타입2" +
                    "\r\n아이디1,비밀번호1,타입3\r\n", false);

                if (textLines == null || textLines.Count == 0)
                {
                    Module_Main.ShowMessageBox("", "파일의 형식을 재확인해주세요.");
                    return;
                }

                foreach (string textLine in textLines)
                {
                    string loginType = string.Empty;
                    string id = string.Empty;
                    string pw = string.Empty;

                    // The comma case is tried first, so a line with both commas and tabs is split
                    // on commas only. A line with neither is skipped.
                    if (textLine.Contains(","))
                    {
                        if (textLine.Split(',').Length < 3)
                            continue;

                        // Unlike the CSV import, these lines carry no delay column. They hold id,
                        // password and login type, as the dialog above tells, and the delay comes
                        // from the current workDelay.
                        id = textLine.Split(',')[0];
                        pw = textLine.Split(',')[1];
                        loginType = textLine.Split(',')[2];
                    }
                    else if (textLine.Contains("\t"))
                    {
                        // The tab case uses strSplit with the same three-field minimum as the
                        // comma case.
                        if (textLine.strSplit("\t").Length < 3)
                            continue;

                        id = textLine.strSplit("\t")[0];
                        pw = textLine.strSplit("\t")[1];
                        loginType = textLine.strSplit("\t")[2];
                    }
                    else
                        continue;

                    // Same duplicate rule as the other imports: an id already listed, compared
                    // case-sensitively, is skipped.
                    if (backWorkList.Count > 0)
                    {
                        bool isChk = false;

                        foreach (BandWorkAccount check in backWorkList)
                        {
                            if (check.workAccountId.Equals(id))
                            {
                                isChk = true;
                                break;
                            }
                        }

                        if (isChk)
                            continue;
                    }

                    BandWorkAccount workAccount = new BandWorkAccount();
                    // The list grows by one per line, so lines read within one clock tick still
                    // get different keys.
                    workAccount.tick = (DateTime.Now.Ticks + backWorkList.Count).ToString();
                    workAccount.idx = (backWorkList.Count + 1).ToString();
                    workAccount.workAccountId = id;
                    workAccount.workAccountPwd = pw;
                    workAccount.workAccountLoginType = loginType;
                    workAccount.workAccountLoginTypeList = loginTypeList.Clone();
                    workAccount.workDelayList = workDelayList.Clone();
                    workAccount.workDelay = workDelay;

                    // backpostwork json저장
                    BackWorkAccountJsonSave(workAccount);

                    // Rows reach the bound list through the dispatcher; the JSON entry was written
                    // first on this thread.
                    DispatcherService.Invoke(() =>
                    {
                        backWorkList.Add(workAccount);
                    });
                }

                // The format warning appears only when the list is still empty after reading. A
                // file with no usable lines therefore gives no warning when rows already exist.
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

        // 작업 목록 선택 삭제
        public void SelectDelWork()
        {
            // Removes the checked rows after a Yes answer, drops their JSON entries and any
            // verified-account entry, then renumbers the rows and saves the store once.
            if (Module_Main.IsBandBackWorking())
                return;

            // A copy of the checked rows is taken first, because removing from backWorkList while
            // enumerating it directly would throw.
            var workDelList = backWorkList.Where(work => work.isChecked).Clone();

            if (workDelList.Count() == 0)
            {
                Module_Main.ShowMessageBox("", "삭제할 작업을 선택하십시오.");
                return;
            }

            // ShowQuestionBox is followed by a read of Module_Main.IsYesNo, which carries the
            // answer; any answer other than Yes leaves the list untouched.
            Module_Main.ShowQuestionBox("", "선택한 작업을 삭제하시겠습니까?");
            if (!Module_Main.IsYesNo)
                return;

            DispatcherService.Invoke(() =>
            {
                foreach (var wDel in workDelList)
                {
                    foreach (var bwac in backWorkList)
                    {
                        // Rows are matched by tick, the same key that names their JSON property.
                        // The ?. keeps a row with no JSON entry from throwing, and Parent.Remove()
                        // takes the whole named property out of the store.
                        if (wDel.tick.Equals(bwac.tick))
                        {
                            // backpostwork json삭제
                            Helper.JsonController.bandBackWorkJObject[bwac.tick]?.Parent.Remove();

                            backWorkList.Remove(bwac);

                            if (importAccountList.Contains(bwac.workAccountId))
                            {
                                // If the removed account is the selected one, the selection is
                                // cleared first, and the selectAccount setter then empties the
                                // band list and selectBand.
                                if (selectAccount.Equals(bwac.workAccountId))
                                    selectAccount = string.Empty;
                                importAccountList.Remove(bwac.workAccountId);
                            }

                            // The break ends the inner loop right after Remove, since continuing
                            // to enumerate the changed collection would throw.
                            break;
                        }
                    }
                }

                // Renumbers from 1 so idx matches the visible order; removing row 2 of 4 turns
                // rows 3 and 4 into 2 and 3.
                for (int i = 0; i < backWorkList.Count; i++)
                {
                    backWorkList[i].idx = (i + 1).ToString();
                }
            });

            // One save after all removals writes the store once.
            Helper.JsonController.SaveBandBackWorkJson();
        }

        // 작업 목록 전체 삭제
        public void AllDelWork()
        {
            // After a Yes answer, clears every row and replaces the JSON store with an empty
            // object before saving. An empty list gets a message saying there is nothing to
            // delete.
            if (Module_Main.IsBandBackWorking())
                return;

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
            Helper.JsonController.bandBackWorkJObject = new JObject();
            Helper.JsonController.SaveBandBackWorkJson();
        }

        // 작업로그 저장
        public void WorkResultSave()
        {
            // An empty log gives a message and writes nothing. The file name carries a
            // yyyyMMddhhmm stamp and AppendText adds to an existing file, so two saves in the same
            // minute put both copies of the log into one file.
            if (workResultText.Equals(string.Empty))
            {
                Module_Main.ShowMessageBox("", "저장할 로그내역이 없습니다.");
                return;
            }

            try
            {
                string fileName = "[ SNS등록기PRO_밴드_백업탭_" + DateTime.Now.ToString("yyyyMMddhhmm") + " ] 로그내역.txt";
                string textPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), fileName);

                StreamWriter sw = File.AppendText(textPath);
                sw.WriteLine(workResultText);
                sw.Close();

                Module_Main.ShowMessageBox("", "바탕화면에 로그가 저장되었습니다.");
            }
            catch (Exception ex)
            {
                Module_Main.ShowMessageBox("", "로그내역 저장 중 예외상황 발생하여 저장 실패되었습니다. :: " + ex.ToString());
            }
        }

        // 작업옵션창 열기
        public void OptionVisiblity(string visiblity)
        {
            // Only opening is guarded by the running-job check; closing works at any time. Any
            // value other than "Hidden" closes the box.
            if (visiblity.Equals("Hidden"))
            {
                if (Module_Main.IsBandBackWorking())
                    return;

                optionBoxVisible = "Visible";
            }
            else
            {
                optionBoxVisible = "Hidden";
            }
        }

        /// <summary>
        /// Opens the selected post's link in a browser view on Module_Main.bandBackWorkThread. When
        /// GotoPostLink returns false, a message is shown and the status line is reset; on success
        /// nothing further happens here.
        /// </summary>
        public void ContentDetail(object p)
        {
            if (Module_Main.IsBandBackWorking())
                return;

            if (p != null)
            {
                selectPost = p as Post;
            }

            if (selectPost == null)
            {
                Module_Main.ShowMessageBox("", "해당 문서를 읽어올 수 없습니다.");
                return;
            }

            Module_Main.bandBackWorkThread = new Thread(() =>
            {
                // true is passed only for this preview view; every background job in this file
                // passes false.
                Module_Main.webBrowserView = new Win_WebBrowser(this, backChromeWorker, true);
                if (!backChromeWorker.GotoPostLink(selectPost.postLinkPath))
                {
                    DispatcherService.Invoke(() =>
                    {
                        Module_Main.ShowMessageBox("", "해당 게시글은 미리보기로 확인할 수 없습니다.");
                    });
                    WorkStateStop("");
                }
            });
            Module_Main.bandBackWorkThread.SetApartmentState(ApartmentState.STA);
            Module_Main.bandBackWorkThread.IsBackground = true;
            Module_Main.bandBackWorkThread.Start();
        }

        // 밴드게시글 조회
        public void ImportBandPost()
        {
            // Needs a selected account and band. The post list is then cleared before a background
            // lookup through WorkFilter("parsePost").
            if (Module_Main.IsBandBackWorking())
                return;

            if (selectAccount.Equals(string.Empty))
            {
                Module_Main.ShowMessageBox("", "게시글 조회할 계정을 선택해주세요.");
                return;
            }
            else if (selectBand.Equals(string.Empty))
            {
                Module_Main.ShowMessageBox("", "게시글 조회할 밴드를 선택해주세요.");
                return;
            }

            try
            {
                BandWorkAccount backWorkAccount = null;

                // The account is found by id, taking the first match.
                foreach (BandWorkAccount work in backWorkList)
                {
                    if (work.workAccountId.Equals(selectAccount))
                    {
                        backWorkAccount = work;
                        break;
                    }
                }

                // The band entry text gives the index: "3 : name" yields 3 and position 2 in
                // workAccountBandList. With no matching account, the ?. makes workBand null
                // instead of throwing, and the check below stops. A number outside the list throws
                // and lands in the general catch.
                Band workBand = backWorkAccount?.workAccountBandList[int.Parse(selectBand.strSplit(" : ")[0]) - 1];

                if (backWorkAccount == null)
                {
                    Module_Main.ShowMessageBox("", "선택한 계정를 확인할 수 없으므로 밴드 게시글 조회를 실패하였습니다.");
                    return;
                }

                // Cleared on the UI thread before the thread starts, so posts from an earlier
                // lookup do not mix with the new ones.
                postList.Clear();
                Module_Main.bandBackWorkThread = new Thread(() =>
                {
                    Module_Main.IsWorkStop = false;
                    AddLog("[ " + workBand.name + " ]밴드 게시글 조회 중");
                    WorkLogModify("[ " + workBand.name + " ]밴드 게시글 조회 중");
                    // WorkFilter("parsePost") also deletes cookies and builds its own view, so the
                    // lookup runs in a second fresh view.
                    Module_Main.webBrowserView = new Win_WebBrowser(this, backChromeWorker, false);
                    backChromeWorker.isCheckedEnd = false;
                    backChromeWorker.retryCount = 0;
                    WorkFilter("parsePost", backWorkAccount, workBand);

                    // Runs whether the lookup succeeded or failed, leaving the status line idle;
                    // the outcome appears only in the log.
                    WorkStateStop("");
                });
                Module_Main.bandBackWorkThread.SetApartmentState(ApartmentState.STA);
                Module_Main.bandBackWorkThread.IsBackground = true;
                Module_Main.bandBackWorkThread.Start();
            }
            catch (ThreadAbortException)
            {
                return;
            }
            catch (Exception er)
            {
                Module_Main.ShowMessageBox("", "밴드 게시글 조회 중 예외상황이 발생하여 작업이 정지되었습니다.");
            }
        }

        // 선택 백업 글 목록 삭
        public void SelDelContent()
        {
            // Keeps the unchecked posts and rebuilds postList from them. When the kept count
            // equals the total, nothing was checked, and the user is asked to select posts.
            if (Module_Main.IsBandBackWorking())
                return;

            var postNotDelList = postList.Where(post => !post.isChecked).Clone();

            if (postNotDelList.Count() == postList.Count)
            {
                Module_Main.ShowMessageBox("", "삭제할 게시글을 선택하십시오.");
                return;
            }

            Module_Main.ShowQuestionBox("", "선택한 게시글을 삭제하시겠습니까?");
            if (!Module_Main.IsYesNo)
                return;

            DispatcherService.Invoke(() =>
            {
                // The list is rebuilt rather than having items removed, then renumbered. With 5
                // posts and 2 checked, 3 remain and get idx 1 to 3.
                postList.Clear();
                foreach (Post post in postNotDelList)
                {
                    postList.Add(post);
                }

                for (int i = 0; i < postList.Count; i++)
                {
                    postList[i].idx = (i + 1).ToString();
                }
            });
        }

        // 로컬데이터 불러오기
        private void LoadWork()
        {
            // Reloads account rows from the JSON store into a new collection, using each property
            // name as the row's tick. Only login type, id, password and delay are read from the
            // store, and nothing else such as verification state or bands.
            try
            {
                // backpostwork json 불러오기
                Helper.JsonController.LoadBandBackWorkJson();

                // A null store leaves the current list as it is.
                if (Helper.JsonController.bandBackWorkJObject == null)
                    return;

                // The new collection is assigned before the loop, so if a field read throws, the
                // rows read so far stay and the failure message is shown.
                backWorkList = new ObservableCollection<BandWorkAccount>();

                foreach (var _jsonBandBackWork in Helper.JsonController.bandBackWorkJObject)
                {
                    BandWorkAccount backWorkAccount = new BandWorkAccount();
                    backWorkAccount.tick = _jsonBandBackWork.Key.ToString();
                    backWorkAccount.idx = (backWorkList.Count + 1).ToString();
                    backWorkAccount.workAccountLoginTypeList = loginTypeList.Clone();
                    // Each field is read by name and turned to text. An entry missing one of the
                    // four names makes the indexer return null and ToString throw, which ends the
                    // load at that entry.
                    backWorkAccount.workAccountLoginType = Helper.JsonController.bandBackWorkJObject[_jsonBandBackWork.Key]["workAccountLoginType"].ToString();
                    backWorkAccount.workAccountId = Helper.JsonController.bandBackWorkJObject[_jsonBandBackWork.Key]["workAccountId"].ToString();
                    backWorkAccount.workAccountPwd = Helper.JsonController.bandBackWorkJObject[_jsonBandBackWork.Key]["workAccountPwd"].ToString();
                    backWorkAccount.workDelayList = workDelayList.Clone();
                    backWorkAccount.workDelay = Helper.JsonController.bandBackWorkJObject[_jsonBandBackWork.Key]["workDelay"].ToString();

                    backWorkList.Add(backWorkAccount);
                }
            }
            catch (Exception ex)
            {
                DispatcherService.Invoke(() =>
                {
                    Module_Main.ShowMessageBox("", "PC로컬에 저장된 폴더내역을 불러올 수 없습니다.");
                });
            }
        }

        // 선택된 계정 체크
        public void AccountBandListChecker()
        {
            // Only reports when no account is selected; with a selection it does nothing.
            if (selectAccount.Equals(string.Empty))
            {
                DispatcherService.Invoke(() =>
                {
                    Module_Main.ShowMessageBox("", "선택된 계정이 없습니다.");
                });
            }
        }
        /// <summary>
        /// Only reports when no account has been verified yet; otherwise it does nothing.
        /// </summary>
        public void ImportAccountChecker()
        {
            if (importAccountList.Count == 0)
            {
                DispatcherService.Invoke(() =>
                {
                    Module_Main.ShowMessageBox("", "검증된 계정이 없습니다.");
                });
            }
        }

        // 선택된 계정 밴드 목록
        public void GetAccountBand(string accountId)
        {
            // Rebuilds the band choices for the given account id. The old entries are cleared
            // first, and an empty id also clears selectBand and stops.
            try
            {
                accountBandList.Clear();

                if (accountId.Equals(string.Empty))
                {
                    selectBand = string.Empty;
                    return;
                }

                BandWorkAccount backWorkAccount = null;

                // The loop has no break, so the last row with this id wins; the add and import
                // paths keep ids unique.
                foreach (BandWorkAccount work in backWorkList)
                {
                    if (accountId.Equals(work.workAccountId))
                    {
                        backWorkAccount = work;
                    }
                }

                if (backWorkAccount == null)
                {
                    Module_Main.ShowMessageBox("", "해당 계정의 밴드목록을 불러 올 수 없습니다.");
                    return;
                }

                // Entries are numbered from 1 and selectBand is set to the first: bands A and B
                // give "1 : A" and "2 : B", with "1 : A" selected. An account with no bands leaves
                // selectBand empty.
                int i = 0;
                selectBand = "";
                foreach (Band band in backWorkAccount.workAccountBandList)
                {
                    accountBandList.Add((i + 1) + " : " + band.name);
                    if (selectBand.Equals(string.Empty))
                    {
                        selectBand = (i + 1) + " : " + band.name;
                    }
                    i++;
                }
            }
            catch (Exception er)
            {
                Module_Main.ShowMessageBox("", "해당 계정의 밴드목록을 불러 올 수 없습니다.");
            }
        }

        // 프로그래스바 컨트롤
        public void WorkProgressControl(string status)
        {
            // Sets the three-step strip on the UI thread. "ing" shows step two, "end" shows step
            // three, and any other text, including "", returns to step one with only the first
            // block white.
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

        //backWorkAccount 로컬 Json 수정하기
        public void BackWorkAccountJsonEdit(BandWorkAccount backWorkAccount)
        {
            // Writes the row's four fields back into its JSON entry by tick and saves. If no entry
            // has that tick, the indexer yields null and the assignment throws; the general catch
            // then only logs the failure.
            if (backWorkAccount == null)
                return;

            try
            {
                Helper.JsonController.bandBackWorkJObject[backWorkAccount.tick]["workAccountLoginType"] = backWorkAccount.workAccountLoginType;
                Helper.JsonController.bandBackWorkJObject[backWorkAccount.tick]["workAccountId"] = backWorkAccount.workAccountId;
                Helper.JsonController.bandBackWorkJObject[backWorkAccount.tick]["workAccountPwd"] = backWorkAccount.workAccountPwd;
                Helper.JsonController.bandBackWorkJObject[backWorkAccount.tick]["workDelay"] = backWorkAccount.workDelay;

                Helper.JsonController.SaveBandBackWorkJson();
            }
            catch (ThreadAbortException)
            {
                return;
            }
            catch (Exception ex)
            {
                AddLog("[ " + backWorkAccount.workAccountId + " ]계정의 변경된 작업 세팅을 로컬데이터에 수정 실패하였습니다.");
            }
        }

        // 일반 포스팅 작업 타입
        public void WorkFilter(string type, BandWorkAccount workAccount, Band workBand = null, List<Post> workPostList = null, int bandListCnt = -1, int workPostCnt = -1)
        {
            // Runs one job step on the calling worker thread. "cert" verifies an account and loads
            // its user number and bands, "parsePost" looks up a band's posts, and "backWork" posts
            // each checked post to each checked band of one account. Any other type does nothing.
            if (type.Equals("cert"))
            {
                // Success needs both the worker's return value and the account's isCert flag. The
                // JSON entry is rewritten before the user-number and band steps, and a failure in
                // either of those sets isCert back to false without stopping the rest.
                if (backChromeWorker.BackWorkAccountCert(workAccount) && workAccount.isCert)
                {
                    AddLog("[ " + workAccount.workAccountId + " ]계정 검증 성공");
                    //계정 검증 성공 json파일 수정
                    BackWorkAccountJsonEdit(workAccount);

                    // 유저고유넘버 가져오기
                    AddLog("[ " + workAccount.workAccountId + " ]계정의 고유 값을 가져오는 중입니다.");
                    WorkLogModify("[ " + workAccount.workAccountId + " ]계정 고유 값 조회 중");
                    if (!backChromeWorker.GetBandUserNo())
                    {
                        AddLog("[ " + workAccount.workAccountId + " ]계정의 고유 값을 가져올 수 없습니다.");
                        workAccount.isCert = false;
                    }
                    else
                    {
                        AddLog("[ " + workAccount.workAccountId + " ]계정의 고유 값 조회 성공");
                    }

                    // 밴드조회
                    AddLog("[ " + workAccount.workAccountId + " ]계정의 밴드 목록을 가져오는 중입니다.");
                    WorkLogModify("[ " + workAccount.workAccountId + " ]계정 밴드 목록 조회 중");
                    // A null list means the lookup failed. The account is then marked unverified
                    // and is not added to importAccountList in this pass.
                    List<Band> bandList = backChromeWorker.SetBandList();

                    if (bandList == null)
                    {
                        AddLog("[ " + workAccount.workAccountId + " ]계정의 밴드 목록을 가져올 수 없습니다.");
                        workAccount.isCert = false;
                    }
                    else
                    {
                        // Bands are appended to the account's existing list on the UI thread
                        // because that list and importAccountList are bound.
                        DispatcherService.Invoke(() =>
                        {
                            foreach (Band band in bandList)
                            {
                                workAccount.workAccountBandList.Add(band);
                            }

                            workAccount.displayBand = "밴드를 선택해주세요.";
                            workAccount.workAccountBandCount = workAccount.workAccountBandList.Count.ToString();

                            // An id enters importAccountList only once. When nothing is selected,
                            // the first verified account becomes the selection, and the
                            // selectAccount setter then fills accountBandList.
                            if (!importAccountList.Contains(workAccount.workAccountId))
                            {
                                importAccountList.Add(workAccount.workAccountId);

                                if (selectAccount.Equals(string.Empty))
                                {
                                    selectAccount = workAccount.workAccountId;
                                }
                            }
                        });

                        AddLog("[ " + workAccount.workAccountId + " ]계정의 밴드 목록 조회 성공");
                    }
                }
                else
                {
                    // On a failed verification with a stop requested, the worker's container is
                    // cleared and the status line reset. In both cases the failure is logged and
                    // isCert is set to false.
                    if (Module_Main.IsWorkStop)
                    {
                        backChromeWorker.gchrome.container = null;
                        WorkStateStop("");
                    }

                    AddLog("[ " + workAccount.workAccountId + " ]계정 검증 실패");
                    workAccount.isCert = false;
                }
            }
            else if (type.Equals("parsePost"))
            {
                // Deleting every cookie in CefSharp's global store before building a new view
                // makes the lookup start without cookies left by an earlier account.
                Cef.GetGlobalCookieManager().DeleteCookies();
                // A fresh view is built after the cookies are cleared. The lookup counts as a
                // success only when GetBandPost returns true and parsedUrl is "1".
                Module_Main.webBrowserView = new Win_WebBrowser(this, backChromeWorker, false);
                // 백업게시글 조회
                if (backChromeWorker.GetBandPost(workAccount, workBand) && backChromeWorker.parsedUrl.Equals("1"))
                {
                    AddLog("[ " + workBand.name + " ]밴드 게시글 조회 완료");
                }
                else
                {
                    AddLog("[ " + workBand.name + " ]밴드 게시글 조회 실패");
                }
            }
            else if (type.Equals("backWork"))
            {
                // Posts go band by band: for each checked band of this account, every checked post
                // in workPostList is posted in order. With 2 bands and 3 checked posts that makes
                // 6 posts, and the waiting counter is reset to 3 at the start of each band.
                int bandIdx = 1;
                foreach (Band band in workAccount.workAccountBandList)
                {
                    if (!band.isChecked)
                        continue;

                    // The current band is stored on the account before the post loop, and the log
                    // lines read its name from there.
                    workAccount.workAccountBand = band;
                    int postIdx = 1;

                    DispatcherService.Invoke(() =>
                    {
                        postWaitStateNum = workPostCnt.ToString();
                    });

                    foreach (Post workPost in workPostList)
                    {
                        if (!workPost.isChecked)
                            continue;

                        // The row's state shows the post position out of the checked total, for
                        // example "2/3".
                        workAccount.displayWorkAccountState = postIdx.ToString() + "/" + workPostCnt;

                        // Every post starts with cleared cookies, reset worker flags and a new
                        // hidden view, so one post's browser state does not carry into the next.
                        Cef.GetGlobalCookieManager().DeleteCookies();
                        backChromeWorker.isCheckedEnd = false;
                        backChromeWorker.retryCount = 0;
                        Module_Main.webBrowserView = new Win_WebBrowser(this, backChromeWorker, false);
                        // 글쓰기
                        AddLog("[ " + workAccount.workAccountId + " ]계정 [ " + workAccount.workAccountBand.name + " ]밴드 " + postIdx + " / " + workPostCnt + " 작업중");
                        WorkLogModify("[ " + workAccount.workAccountId + " ]계정 [ " + workAccount.workAccountBand.name + " ]밴드 " + postIdx + " / " + workPostCnt + " 작업중");
                        // linkedUrl "1" marks a confirmed post. On failure, "write Error" and
                        // "move Error" only change the log text, and every failure path still
                        // counts one failure and sleeps.
                        if (backChromeWorker.PostBackWork(workAccount, workPost) && backChromeWorker.linkedUrl == "1")
                        {
                            AddLog("[ " + workAccount.workAccountId + " ]계정 [ " + workAccount.workAccountBand.name + " ]밴드 " + postIdx + " / " + workPostCnt + " 작업 성공");
                            WorkLogModify("[ " + workAccount.workAccountId + " ]계정 [ " + workAccount.workAccountBand.name + " ]밴드 " + postIdx + " / " + workPostCnt + " 작업 성공");

                            // A success moves one post from waiting to done on the UI thread.
                            DispatcherService.Invoke(() =>
                            {
                                postWaitStateNum = (int.Parse(postWaitStateNum) - 1).ToString();
                                postOkStateNum = (int.Parse(postOkStateNum) + 1).ToString();
                            });

                            AddLog("작업 딜레이 [ " + workAccount.workDelay + " ] 초 후 다음 글 작성");
                            WorkLogModify("작업 딜레이 [ " + workAccount.workDelay + " ] 초 후 다음 글 작성");
                            // The delay is in seconds, so "15" sleeps 15000 ms. The sleep also
                            // follows the last post of a band.
                            Thread.Sleep(int.Parse(workAccount.workDelay) * 1000);
                        }
                        else
                        {
                            // A stop moves all remaining waiting posts to failed, clears the
                            // worker's container, resets the status line and leaves the post loop.
                            // The check after the loop then leaves the band loop too.
                            if (Module_Main.IsWorkStop)
                            {
                                AddLog("작업 정지");

                                DispatcherService.Invoke(() =>
                                {
                                    postFailedStateNum = (int.Parse(postFailedStateNum) + int.Parse(postWaitStateNum)).ToString();
                                    postWaitStateNum = "0";
                                });

                                backChromeWorker.gchrome.container = null;
                                WorkStateStop("");
                                workAccount.displayWorkAccountState = "작업실패";
                                break;
                            }

                            if (backChromeWorker.linkedUrl.Equals("write Error"))
                            {
                                AddLog("[ " + workAccount.workAccountId + " ]계정 [ " + workAccount.workAccountBand.name + " ]밴드 글쓰기 불가능");
                                WorkLogModify("[ " + workAccount.workAccountId + " ]계정 [ " + workAccount.workAccountBand.name + " ]밴드 글쓰기 불가능");
                                AddLog("작업 딜레이 [ " + workAccount.workDelay + " ] 초 후 다음 글 작성");
                                WorkLogModify("작업 딜레이 [ " + workAccount.workDelay + " ] 초 후 다음 글 작성");
                                Thread.Sleep(int.Parse(workAccount.workDelay) * 1000);
                            }
                            else if (backChromeWorker.linkedUrl.Equals("move Error"))
                            {
                                AddLog("[ " + workAccount.workAccountId + " ]계정 [ " + workAccount.workAccountBand.name + " ]밴드 이동불가");
                                WorkLogModify("[ " + workAccount.workAccountId + " ]계정 [ " + workAccount.workAccountBand.name + " ]밴드 이동불가");
                                AddLog("작업 딜레이 [ " + workAccount.workDelay + " ] 초 후 다음 글 작성");
                                WorkLogModify("작업 딜레이 [ " + workAccount.workDelay + " ] 초 후 다음 글 작성");
                                Thread.Sleep(int.Parse(workAccount.workDelay) * 1000);
                            }
                            else
                            {
                                AddLog("[ " + workAccount.workAccountId + " ]계정 [ " + workAccount.workAccountBand.name + " ]밴드 " + postIdx + " / " + workPostCnt + " 작업실패");
                                WorkLogModify("[ " + workAccount.workAccountId + " ]계정 [ " + workAccount.workAccountBand.name + " ]밴드 " + postIdx + " / " + workPostCnt + " 작업실패");
                                AddLog("작업 딜레이 [ " + workAccount.workDelay + " ] 초 후 다음 글 작성");
                                WorkLogModify("작업 딜레이 [ " + workAccount.workDelay + " ] 초 후 다음 글 작성");
                                Thread.Sleep(int.Parse(workAccount.workDelay) * 1000);
                            }

                            // Every failure that is not a stop moves one post from waiting to
                            // failed after its delay.
                            DispatcherService.Invoke(() =>
                            {
                                postWaitStateNum = (int.Parse(postWaitStateNum) - 1).ToString();
                                postFailedStateNum = (int.Parse(postFailedStateNum) + 1).ToString();
                            });
                        }

                        postIdx++;
                    }

                    // Ends the band loop after a stop; inside the post loop the flag is read only
                    // when a post fails.
                    if (Module_Main.IsWorkStop)
                        break;

                    bandIdx++;
                }
            }
        }

        // 화면 크기 변경
        public void ChangeSize(Window window)
        {
            // The band column takes 26 percent of 82 percent of the window width: a 1000-pixel
            // window gives 820 and then "213.2".
            double width = (window.ActualWidth * 0.82);

            workAccountBandWidth = (width * 0.26).ToString();
        }

        // 모두 체크
        public void PostCheckAll()
        {
            // Copies the header checkbox value onto every post, so all rows are checked or
            // unchecked together.
            foreach (Post post in postList)
            {
                post.isChecked = checkedPostAll;
            }
        }

        // 게시글 폴더 추가
        public void ContentFileAdd()
        {
            // Lets the user pick a folder and turns each file directly in it into a Post;
            // subfolders are not read. An empty folder gives a message and adds nothing.
            if (Module_Main.IsBandBackWorking())
                return;

            using (var fbd = new FolderBrowserDialog())
            {
                DialogResult result = fbd.ShowDialog();

                if (result == System.Windows.Forms.DialogResult.OK && !string.IsNullOrWhiteSpace(fbd.SelectedPath))
                {
                    if (Directory.GetFiles(fbd.SelectedPath).Length < 1)
                    {
                        DispatcherService.Invoke(() =>
                        {
                            Module_Main.ShowMessageBox("", "선택한 폴더내에 파일이 없습니다.");
                        });
                        return;
                    }

                    foreach (var file in Directory.GetFiles(fbd.SelectedPath))
                    {
                        var parsePost = new Post();
                        parsePost.tick = DateTime.Now.Ticks.ToString();
                        parsePost.idx = (postList.Count + 1).ToString();
                        // The title is the whole text on one line, with carriage returns removed
                        // and line feeds turned into spaces.
                        parsePost.postTitle = File.ReadAllText(file).Replace("\r", string.Empty).Replace("\n", " ");
                        parsePost.postContent = File.ReadAllText(file);

                        // postImageCnt is the number of matches of the image-host pattern in the
                        // text, stored as a string.
                        Regex postRegex = new Regex("phinf.pstatic.net");
                        MatchCollection imageMatch = postRegex.Matches(parsePost.postContent);
                        parsePost.postImageCnt = imageMatch.Count.ToString();

                        // The link path is the text between the "{■LinkPath::" marker and the next
                        // "}", trimmed, so "{■LinkPath:: abc }" gives "abc". Posts without the
                        // marker keep the default, and ContentDetail opens this value.
                        if (parsePost.postContent.Contains("{■LinkPath::"))
                        {
                            parsePost.postLinkPath = parsePost.postContent.strSplit("{■LinkPath::")[1].Split('}')[0].Trim();
                        }

                        DispatcherService.Invoke(() =>
                        {
                            postList.Add(parsePost);
                        });
                    }
                }
            }
        }

        // 검증된 계정 전체 체크
        public void BackWorkAccountCheckAll()
        {
            foreach (BandWorkAccount work in backWorkList)
            {
                work.isChecked = checkedBackWorkAccountAll;
            }
        }
        // 벤드게시글 외 타밴드등록 작업 or 동일 계정게시글 작성
        // 밴드게시글조회 폴더가 돌아갈 때 마다 등록된 폴더의 파일 갯수 체크
        // 체크표시된 밴드끼리 작업(밴드게시글 폴더 회댓값만큼 돌아감)
        // 로딩화면은 밴드게시글 폴더 기준으로 표시
        // 정지버튼 작동
        public void WorkStart()
        {
            // Checks run in order: a running job, any accounts, a checked account, a checked band
            // on every checked account, any posts, a checked post. The first failing check shows
            // its message and returns. Then the worker flags are set from the option boxes, and
            // the job starts in one of two modes.
            if (Module_Main.IsBandBackWorking())
                return;

            if (backWorkList.Count == 0)
            {
                DispatcherService.Invoke(() =>
                {
                    Module_Main.ShowMessageBox("", "작업할 계정을 추가해주세요.");
                });
                return;
            }

            var workAccountList = backWorkList.Where(work => work.isChecked).Clone();

            if (workAccountList.Count() == 0)
            {
                DispatcherService.Invoke(() =>
                {
                    Module_Main.ShowMessageBox("", "작업할 계정을 선택하십시오.");
                });
                return;
            }

            int workBandListCnt = 0;

            foreach (BandWorkAccount workAccount in workAccountList)
            {
                bool bandChk = false;
                foreach (Band band in workAccount.workAccountBandList)
                {
                    if (band.isChecked)
                    {
                        bandChk = true;
                        workBandListCnt++;
                    }
                }

                if (!bandChk)
                {
                    DispatcherService.Invoke(() =>
                    {
                        Module_Main.ShowMessageBox("", "작업할 밴드를 선택해주세요.");
                    });
                    return;
                }
            }

            if (postList.Count == 0)
            {
                DispatcherService.Invoke(() =>
                {
                    Module_Main.ShowMessageBox("", "백업할 게시글을 추가해주세요.");
                });
                return;
            }

            // Its count is the per-band total of posts shown in the progress text and in the
            // waiting counter.
            var postCheckList = postList.Where(post => post.isChecked).Clone();

            if (postCheckList.Count() == 0)
            {
                DispatcherService.Invoke(() =>
                {
                    Module_Main.ShowMessageBox("", "작업할 게시글을 선택하십시오.");
                });
                return;
            }

            backChromeWorker.isAnotherBand = checkedAnotherBand;
            backChromeWorker.isNotComment = checkedCommentNotAllow;
            // Cleared before the thread starts, so a stop left from a previous job cannot end this
            // one at once.
            Module_Main.IsWorkStop = false;

            // The progress strip moves to step two on the UI thread before the work thread is
            // created.
            WorkProgressControl("ing");

            Module_Main.bandBackWorkThread = new Thread(() =>
            {
                // The normal mode posts per account: each checked, verified account runs
                // WorkFilter("backWork") over all its checked bands. The other mode, below, posts
                // per post across accounts.
                if (!backChromeWorker.isAnotherBand)
                {
                    foreach (BandWorkAccount workAccount in backWorkList)
                    {
                        if (!workAccount.isChecked)
                            continue;

                        // In this mode an unverified or bandless checked account stops the whole
                        // job with a message and a reset strip, and the accounts after it are not
                        // posted.
                        if (!workAccount.isCert)
                        {
                            DispatcherService.Invoke(() =>
                            {
                                Module_Main.ShowMessageBox("", "[ " + workAccount.workAccountId + " ]계정을 검증해주세요.");
                            });
                            WorkProgressControl("");
                            return;
                        }

                        if (workAccount.workAccountBandList.Count == 0)
                        {
                            DispatcherService.Invoke(() =>
                            {
                                Module_Main.ShowMessageBox("", "[ " + workAccount.workAccountId + " ]계정의 작업 가능한 밴드가 없습니다.");
                            });
                            WorkProgressControl("");
                            return;
                        }

                        // The whole post list is copied, checked or not, and WorkFilter skips
                        // unchecked posts itself.
                        var workPostList = postList.ToList().Clone();

                        WorkLogModify("[ " + workAccount.workAccountId + " ]계정 백업 등록 시작합니다.");
                        AddLog("[ " + workAccount.workAccountId + " ]계정 백업 등록 시작합니다.");
                        WorkFilter("backWork", workAccount, null, workPostList, workBandListCnt, workPostCnt: postCheckList.Count());

                        // After a stop, the strip returns to step one and the thread ends; the
                        // remaining accounts are not marked.
                        if (Module_Main.IsWorkStop)
                        {
                            WorkProgressControl("");
                            return;
                        }

                        workAccount.displayWorkAccountState = "작업완료";
                        AddLog("[ " + workAccount.workAccountId + " ]계정 백업 등록 작업완료");
                    }

                    // Reached only when every account finished without a stop: the status line
                    // goes idle and the strip moves to step three.
                    WorkStateStop("");
                    WorkProgressControl("end");
                }
                else
                {
                    // This mode loops over posts outside and accounts inside. Each checked post
                    // goes in one call to the checked bands of each checked, verified account, and
                    // unverified accounts are skipped without a message.
                    int postIdx = 1;
                    foreach (Post post in postList)
                    {
                        if (!post.isChecked)
                            continue;

                        foreach (BandWorkAccount backWork in backWorkList)
                        {
                            if (!backWork.isChecked || !backWork.isCert)
                                continue;

                            // Only the checked bands of this account are passed, in list order.
                            List<Band> workBandList = new List<Band>();
                            foreach (Band band in backWork.workAccountBandList)
                            {
                                if (!band.isChecked)
                                    continue;

                                workBandList.Add(band);
                            }

                            backWork.displayWorkAccountState = "작업중";
                            WorkLogModify(postIdx + " 번째 게시글 [ " + backWork.workAccountId + " ]계정에 다른 밴드에 올리기 작업 시작합니다.");
                            AddLog(postIdx + " 번째 게시글 [ " + backWork.workAccountId + " ]계정에 다른 밴드에 올리기 작업 시작합니다.");
                            AnotherBandWork(post, backWork, workBandList, postIdx, postCheckList.Count());

                            if (Module_Main.IsWorkStop)
                            {
                                WorkProgressControl("");
                                return;
                            }

                            AddLog(postIdx + " 번째 게시글 [ " + backWork.workAccountId + " ]계정 다른 밴드에 올리기 작업완료");
                        }

                        postIdx++;
                    }

                    WorkStateStop("");
                    WorkProgressControl("end");
                    AddLog("작업완료");
                }
            });
            Module_Main.bandBackWorkThread.SetApartmentState(ApartmentState.STA);
            Module_Main.bandBackWorkThread.IsBackground = true;
            Module_Main.bandBackWorkThread.Start();
        }

        /// <summary>
        /// Posts one post to several bands of one account in a single worker call, so the counters
        /// move as a block. With 3 bands, waiting becomes 3, and then all 3 go to done or all 3 go
        /// to failed. The band list must not be empty, since the name trimming below would throw.
        /// </summary>
        public void AnotherBandWork(Post workPost, BandWorkAccount workAccount, List<Band> workBandList, int postIdx, int postListCnt)
        {
            DispatcherService.Invoke(() =>
            {
                postWaitStateNum = workBandList.Count.ToString();
            });

            Module_Main.webBrowserView = new Win_WebBrowser(this, backChromeWorker, false);
            // 글쓰기
            string workBandName = string.Empty;

            // Band names are joined with commas and the last comma is cut, so bands A and B give
            // "A,B".
            foreach (Band workBand in workBandList)
            {
                workBandName += workBand.name + ",";
            }
            workBandName = workBandName.Substring(0, workBandName.Length - 1);
            AddLog(postIdx + " 번째 게시글 [ " + workAccount.workAccountId + " ]계정 [ " + workBandName + " ]밴드 작업중");
            WorkLogModify(postIdx + " 번째 게시글 [ " + workAccount.workAccountId + " ]계정 [ " + workBandName + " ]밴드 작업중");
            workAccount.displayWorkAccountState = postIdx.ToString() + " / " + postListCnt;
            // As in the one-band path, success needs both a true return and linkedUrl equal to
            // "1".
            if (backChromeWorker.PostAnotherBandWork(workAccount, workPost, workBandList) && backChromeWorker.linkedUrl == "1")
            {
                DispatcherService.Invoke(() =>
                {
                    postOkStateNum = (int.Parse(postOkStateNum) + int.Parse(postWaitStateNum)).ToString();
                    postWaitStateNum = "0";
                });

                AddLog(postIdx + " 번째 게시글 [ " + workAccount.workAccountId + " ]계정 [ " + workBandName + " ]밴드 작업성공");
                WorkLogModify(postIdx + " 번째 게시글 [ " + workAccount.workAccountId + " ]계정 [ " + workBandName + " ]밴드 작업성공");
                AddLog("작업 딜레이 [ " + workAccount.workDelay + " ] 초 후 다음 글 작성");
                WorkLogModify("작업 딜레이 [ " + workAccount.workDelay + " ] 초 후 다음 글 작성");
                Thread.Sleep(int.Parse(workAccount.workDelay) * 1000);
            }
            else
            {
                // A stop moves the block to failed without any delay and clears the worker's
                // container; the caller then sees IsWorkStop and ends the job.
                if (Module_Main.IsWorkStop)
                {
                    AddLog("작업 정지");

                    DispatcherService.Invoke(() =>
                    {
                        postFailedStateNum = (int.Parse(postFailedStateNum) + int.Parse(postWaitStateNum)).ToString();
                        postWaitStateNum = "0";
                    });

                    backChromeWorker.gchrome.container = null;
                    WorkStateStop("");
                    workAccount.displayWorkAccountState = "작업실패";
                }
                else
                {
                    DispatcherService.Invoke(() =>
                    {
                        postFailedStateNum = (int.Parse(postFailedStateNum) + int.Parse(postWaitStateNum)).ToString();
                        postWaitStateNum = "0";
                    });

                    AddLog(postIdx + " 번째 게시글 [ " + workAccount.workAccountId + " ]계정 [ " + workBandName + " ]밴드 작업실패");
                    WorkLogModify(postIdx + " 번째 게시글 [ " + workAccount.workAccountId + " ]계정 [ " + workBandName + " ]밴드 작업실패");

                    // The worker's errorMsg is logged as the reason only when it is not empty.
                    if (!backChromeWorker.errorMsg.Equals(string.Empty))
                    {
                        AddLog("사유 => " + backChromeWorker.errorMsg);
                    }

                    AddLog("작업 딜레이 [ " + workAccount.workDelay + " ] 초 후 다음 글 작성");
                    WorkLogModify("작업 딜레이 [ " + workAccount.workDelay + " ] 초 후 다음 글 작성");
                    Thread.Sleep(int.Parse(workAccount.workDelay) * 1000);
                }
            }
        }

        // 로그계더 수행 종료 표시
        public void WorkStateStop(string type)
        {
            // Maps a type to the status text. Every call in this file passes an empty string,
            // which reaches the last branch and resets the status line to idle.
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
                WorkLogModify("");
            }
        }

        // 로그계더 리치텍스트 넣기
        // workResultText is a new string after each entry, so the lock takes a fixed object.
        private readonly object workResultLock = new object();
        /// <summary>
        /// Appends one line of the form "[ yyyy.MM.dd HH:mm:ss ] text" plus CRLF to workResultText,
        /// the log that WorkResultSave writes. The lock keeps the read, append and write as one
        /// step when several threads log at once.
        /// </summary>
        public void AddLog(string Text)
        {
            lock (workResultLock)
            {
                workResultText += "[ " + DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss") + " ] " + Text + "\r\n";
            }
        }

        // 작업상태창 수정
        public void WorkLogModify(string text = "")
        {
            // Status text changes go through the dispatcher because jobs call this from worker
            // threads. An empty text restores the grey idle message; any other text changes only
            // the words, not the colour.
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

        // 로그아웃
        public void LogOut()
        {
            // 스레드종료
            if (Module_Main.bandBackWorkThread != null)
            {
                // A running job thread is aborted before the page is reset. The page then clears
                // its form, counters, posts, progress strip and log, and reloads the accounts from
                // the JSON store.
                if (Module_Main.bandBackWorkThread.IsAlive)
                {
                    Module_Main.bandBackWorkThread.Abort();
                }
            }

            // 폼화면 초기화
            accountId = string.Empty;
            accountPwd = string.Empty;
            selectLoginType = "타입";
            workDelay = "15";

            postWaitStateNum = "0";
            postFailedStateNum = "0";
            postOkStateNum = "0";

            postList.Clear();

            workProgressBarSource = "/Resources/Img_process_step01.png";
            workProgressBarBlock1 = "White";
            workProgressBarBlock2 = "#61677e";
            workProgressBarBlock3 = "#61677e";

            // LoadWork follows, replacing the account list with rows rebuilt from the store.
            workResultText = string.Empty;

            // 작업목록 불러오기
            LoadWork();
        }

        #endregion
    }
}
