/*
 * Drives the screen shown after sign-in. It holds the user name and remaining-period text for
 * binding, and swaps CurrentPageViewModel among the three work view models held by
 * MainWindowViewModel. Tab commands and Initialize go through ChangeTab, which checks
 * Module_Main.IsPay first and sends the main window to the payment page when it is false. LogOut
 * logs each work view model out, clears the login flag, the current page and the tab highlight,
 * then switches the main window to the login page. Moving between whole pages works by setting
 * MainWindowViewModel.VisibleIDX.
 */
using System.Windows.Input;
using SnsPro.Models;
using SnsPro.Utils;
using SnsPro.Windows;

namespace SnsPro.ViewModels
{
    /// <summary>
    /// 로그인 후 기본 화면: 사용자, 남은 기간, 세 작업 탭.
    /// </summary>
    public class OnlineDefaultViewModel : ObservableObject, IPageViewModel
    {
        private MainWindowViewModel mainWindowViewModel;

        public string Name
        {
            get { return "OnlineDefaultViewModel"; }
        }

        public OnlineDefaultViewModel(MainWindowViewModel mainWindowViewModel)
        {
            this.mainWindowViewModel = mainWindowViewModel;
        }

        private string _UserName = string.Empty;
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; OnPropertyChanged("UserName"); }
        }

        private string _DDay = string.Empty;
        public string DDay
        {
            get { return _DDay; }
            set { _DDay = value; OnPropertyChanged("DDay"); }
        }

        public Gradi TabGradi { get; } = new Gradi();

        /// <summary>
        /// Null means no tab has been chosen yet. Initialize relies on this to pick the first tab,
        /// and LogOut resets it so the next sign-in starts from bandPost again.
        /// </summary>
        private IPageViewModel _CurrentPageViewModel = null;
        public IPageViewModel CurrentPageViewModel
        {
            get { return _CurrentPageViewModel; }
            set { _CurrentPageViewModel = value; OnPropertyChanged("CurrentPageViewModel"); }
        }

        #region 명령 설정
        private ICommand _ChangeTabCommand;   //작업탭 변경 명령 (bandPost, bandBackup, kakaoPost)
        public ICommand ChangeTabCommand
        {
            get
            {
                if (_ChangeTabCommand == null)
                    _ChangeTabCommand = new RelayCommand(param => ChangeTab(param as string));
                return _ChangeTabCommand;
            }
        }

        private ICommand _PaymentCommand;   //결제화면 이동 명령
        public ICommand PaymentCommand
        {
            get
            {
                // Goes straight to the payment page whatever IsPay holds, unlike ChangeTab, which
                // goes there only when IsPay is false.
                if (_PaymentCommand == null)
                    _PaymentCommand = new RelayCommand(param => mainWindowViewModel.VisibleIDX = (int)Win_MainWindow.WINDOW_IDX.Payment);
                return _PaymentCommand;
            }
        }

        private ICommand _LogOutCommand;   //로그아웃 명령
        public ICommand LogOutCommand
        {
            get
            {
                if (_LogOutCommand == null)
                    _LogOutCommand = new RelayCommand(param => LogOut());
                return _LogOutCommand;
            }
        }
        #endregion

        /// <summary>
        /// 기본 화면 표시 (결제된 사용자만 온다: MainWindowViewModel.VisibleIDX): 밴드 등록 탭부터 본다.
        /// </summary>
        public void Initialize()
        {
            // Only the first call after construction or after LogOut picks a tab; later calls keep
            // whatever tab the user left open.
            if (CurrentPageViewModel == null)
                ChangeTab("bandPost");
        }

        /// <summary>
        /// Shows the chosen work tab; while the use has expired (Module_Main.IsPay false) the
        /// payment page is shown instead.
        /// </summary>
        public void ChangeTab(string type)
        {
            if (!Module_Main.IsPay)
            {
                mainWindowViewModel.VisibleIDX = (int)Win_MainWindow.WINDOW_IDX.Payment;
                return;
            }

            TabGradi.Default();
            TabGradi.SetFocus(type);

            // A type other than the three names matches no branch, so the page stays unchanged
            // even though the highlight was already reset and refocused above.
            if (type == "bandPost")
                CurrentPageViewModel = mainWindowViewModel.BandPostWorkViewModel;
            else if (type == "bandBackup")
                CurrentPageViewModel = mainWindowViewModel.BandBackPostWorkViewModel;
            else if (type == "kakaoPost")
                CurrentPageViewModel = mainWindowViewModel.KakaoBackPostWorkViewModel;
        }

        public void LogOut()
        {
            // All three work view models are logged out, whichever tab is on show.
            mainWindowViewModel.BandPostWorkViewModel.LogOut();
            mainWindowViewModel.BandBackPostWorkViewModel.LogOut();
            mainWindowViewModel.KakaoBackPostWorkViewModel.LogOut();

            Module_Main.IsLogin = false;
            // Clearing the page makes Initialize choose bandPost again after the next sign-in.
            CurrentPageViewModel = null;
            TabGradi.Default();
            mainWindowViewModel.VisibleIDX = (int)Win_MainWindow.WINDOW_IDX.Login;
        }
    }
}
