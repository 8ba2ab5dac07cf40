/*
 * Holds the main window's page state: one view model per page, the index of the page shown, and
 * the user data that pages bind to. The constructor reads saved settings, queues an update check
 * on the window's dispatcher, and builds the page view models, login last. Every assignment to
 * VisibleIDX goes through the setter, which may redirect Default to Payment and runs that page's
 * reset before it stores and announces the index. HideGrid writes the field directly and skips
 * both steps.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Input;
using Hardcodet.Wpf.TaskbarNotification;
using SnsPro.Helper;
using SnsPro.Models;
using SnsPro.Utils;
using SnsPro.Windows;

namespace SnsPro.ViewModels
{
    /// <summary>
    /// 메인 윈도우: 페이지(Win_MainWindow.WINDOW_IDX) 전환과 페이지별 뷰모델을 가진다.
    /// </summary>
    public class MainWindowViewModel : ObservableObject
    {
        public TaskbarIcon notifyIcon { get; set; } = null;

        public OnlineDefaultViewModel onlineDefaultViewModel { get; private set; }
        public OnlineLoginViewModel OnlineLoginViewModel { get; private set; }
        public RegisterViewModel RegisterViewModel { get; private set; }
        public SignOKViewModel SignOKViewModel { get; private set; }
        public PwdSearchViewModel PwdSearchViewModel { get; private set; }
        public PaymentViewModel PaymentViewModel { get; private set; }
        public BandPostWorkViewModel BandPostWorkViewModel { get; private set; }
        public BandBackPostWorkViewModel BandBackPostWorkViewModel { get; private set; }
        public KakaoBackPostWorkViewModel KakaoBackPostWorkViewModel { get; private set; }

        private Register1ViewModel _Register1ViewModel;
        public Register1ViewModel Register1ViewModel
        {
            get { return _Register1ViewModel; }
            set { _Register1ViewModel = value; OnPropertyChanged("Register1ViewModel"); }
        }

        private ObservableCollection<BoardItemData> _BoardItemList = new ObservableCollection<BoardItemData>();
        public ObservableCollection<BoardItemData> BoardItemList
        {
            get { return _BoardItemList; }
            set { _BoardItemList = value; OnPropertyChanged("BoardItemList"); }
        }

        private string _UserId = string.Empty;
        public string UserId
        {
            get { return _UserId; }
            set { _UserId = value; OnPropertyChanged("UserId"); }
        }

        private string _DDay = string.Empty;
        public string DDay
        {
            get { return _DDay; }
            set { _DDay = value; OnPropertyChanged("DDay"); }
        }

        /// <summary>
        /// Starts at Login by writing the field, so no ResetPage runs for this first page.
        /// </summary>
        private int _VisibleIDX = (int)Win_MainWindow.WINDOW_IDX.Login;
        /// <summary>
        /// The page shown; -1 hides every page. Showing a page runs its own reset first. While the
        /// use has expired (Module_Main.IsPay false) the payment page stands in for the default page.
        /// </summary>
        public int VisibleIDX
        {
            get { return _VisibleIDX; }
            set
            {
                // With IsPay false, a request for Default becomes Payment before anything else
                // happens, so ResetPage below resets the payment page, not the default page.
                if (value == (int)Win_MainWindow.WINDOW_IDX.Default && !Module_Main.IsPay)
                    value = (int)Win_MainWindow.WINDOW_IDX.Payment;
                // The reset runs before the index is stored and announced, so bindings see the
                // page already reset when it appears. There is no equality check, so setting the
                // current index again resets that page again.
                ResetPage(value);
                _VisibleIDX = value;
                OnPropertyChanged("VisibleIDX");
            }
        }

        private ICommand _GotoLoginCommand;
        public ICommand GotoLoginCommand
        {
            get
            {
                // Created on the first read and reused on every later read, so bindings always get
                // the same command instance.
                if (_GotoLoginCommand == null)
                    _GotoLoginCommand = new RelayCommand(param => VisibleIDX = (int)Win_MainWindow.WINDOW_IDX.Login);
                return _GotoLoginCommand;
            }
        }

        private ICommand _GotoDefaultCommand;
        public ICommand GotoDefaultCommand
        {
            get
            {
                if (_GotoDefaultCommand == null)
                    _GotoDefaultCommand = new RelayCommand(param => VisibleIDX = (int)Win_MainWindow.WINDOW_IDX.Default);
                return _GotoDefaultCommand;
            }
        }

        public MainWindowViewModel()
        {
            // 저장된 설정(자동로그인, 아이디)을 로그인 뷰모델보다 먼저 읽는다.
            Module_Main.ReadEnvironmentInfo();

            // 창이 보인 뒤에 묻는다 (보이기 전의 창은 질문창의 Owner 가 될 수 없다).
            Module_Main._mainWindow.Dispatcher.BeginInvoke(new Action(CheckUpdate));

            onlineDefaultViewModel = new OnlineDefaultViewModel(this);
            RegisterViewModel = new RegisterViewModel(this);
            SignOKViewModel = new SignOKViewModel(this);
            PwdSearchViewModel = new PwdSearchViewModel(this);
            PaymentViewModel = new PaymentViewModel(this);
            BandPostWorkViewModel = new BandPostWorkViewModel(this);
            BandBackPostWorkViewModel = new BandBackPostWorkViewModel(this);
            KakaoBackPostWorkViewModel = new KakaoBackPostWorkViewModel(this);

            // 자동로그인이면 생성자에서 로그인이 시작되므로 마지막에 만든다.
            OnlineLoginViewModel = new OnlineLoginViewModel(this);
        }

        /// <summary>
        /// PayCheck found the use expired: the work tabs give way to the payment page.
        /// </summary>
        public void PayExpired()
        {
            // Only the default page gives way; any other page that is showing stays as it is.
            if (VisibleIDX == (int)Win_MainWindow.WINDOW_IDX.Default)
                VisibleIDX = (int)Win_MainWindow.WINDOW_IDX.Payment;
        }

        public void HideGrid()
        {
            // Sets the field directly, so neither the payment redirect nor ResetPage runs for -1.
            _VisibleIDX = -1;
            OnPropertyChanged("VisibleIDX");
        }

        private void ResetPage(int idx)
        {
            switch ((Win_MainWindow.WINDOW_IDX)idx)
            {
                case Win_MainWindow.WINDOW_IDX.Login:
                    // The login view model is assigned last in the constructor, so it can still be
                    // null if Login is requested before then; the null-conditional call just skips
                    // the reset in that case.
                    OnlineLoginViewModel?.Initialize();
                    break;
                case Win_MainWindow.WINDOW_IDX.Register1:
                    // Each visit builds a fresh instance, and the property setter raises the
                    // change, so bindings pick up the new object.
                    Register1ViewModel = new Register1ViewModel(this);
                    break;
                case Win_MainWindow.WINDOW_IDX.Register2:
                    RegisterViewModel.Init();
                    break;
                case Win_MainWindow.WINDOW_IDX.PwdSearch:
                    PwdSearchViewModel.init();
                    break;
                case Win_MainWindow.WINDOW_IDX.Notice:
                    // The board list is fetched again on each visit; the 'as' cast gives null when
                    // resultData is not that collection type, and BoardItemList then becomes null.
                    BoardItemList = ApiHelper.GetBoardItemDataList().resultData as ObservableCollection<BoardItemData>;
                    break;
                case Win_MainWindow.WINDOW_IDX.Default:
                    onlineDefaultViewModel.Initialize();
                    break;
                case Win_MainWindow.WINDOW_IDX.Payment:
                    if (!Module_Main.IsPay)
                        onlineDefaultViewModel.CurrentPageViewModel = null;
                    // Resets the period to the first entry, so PeriodList must hold at least one
                    // item.
                    PaymentViewModel.Period = PaymentViewModel.PeriodList[0];
                    // Bank information is fetched again on each visit; the 'as' cast leaves it
                    // null when resultData is not a BankInformation.
                    Module_Main.bankInformation = ApiHelper.GetBankInfo().resultData as BankInformation;
                    PaymentViewModel.Init();
                    break;
            }
        }

        /// <summary>
        /// 새 버전이 있으면 받을지 묻고 업데이트 주소를 연다.
        /// </summary>
        private void CheckUpdate()
        {
            string version = "Ver." + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

            // The prompt appears only when ApiHelper.CheckUpdate returns false and UpdatePath is
            // set; either a true result or an empty path ends the check here.
            if (ApiHelper.CheckUpdate(version) || string.IsNullOrEmpty(ApiHelper.UpdatePath))
                return;

            Module_Main.ShowQuestionBox("", "새 버전이 있습니다. 업데이트 파일을 받으시겠습니까?");
            // ShowQuestionBox leaves the user's answer in Module_Main.IsYesNo, so it is read right
            // after the call.
            if (!Module_Main.IsYesNo)
                return;

            try
            {
                // Opens the update path through the shell; any exception is caught and ignored, so
                // a failed start leaves the application running as before.
                Process.Start(ApiHelper.UpdatePath);
            }
            catch (Exception)
            {
            }
        }
    }
}
