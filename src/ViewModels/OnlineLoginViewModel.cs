/*
 * Drives the login page: it holds the ID, password and auto-login flag bound to the view, checks
 * them, and runs the server login on a background thread so the UI stays responsive. The login
 * thread switches the shared MainWindowViewModel to the loading page through the main window
 * dispatcher, calls ApiHelper.UserLogin and LoginCHK, stores the account info and the
 * remaining-days label, and then shows either the default page or the login page again. Auto-login
 * state lives in Module_Main.environmentInfo, which the constructor reads and which the
 * isAutoLogin setter and a successful login write back. The other commands only change VisibleIDX
 * to move to account search or sign-up.
 */
using System;
using System.Threading;
using System.Windows.Input;


using SnsPro.Utils;
using SnsPro.Helper;
using SnsPro.Models;

namespace SnsPro.ViewModels
{
    public class OnlineLoginViewModel : ObservableObject, IPageViewModel
    {
        /// <summary>
        /// Shared navigation model; every page change and the account labels set after login go
        /// through it.
        /// </summary>
        private MainWindowViewModel mainWindowViewModel;

        public string Name
        {
            get { return "OnlineLoginViewModel"; }
        }

        #region 로그인 기본 설정
        private bool _isAutoLogin = false;
        private string _userId = String.Empty;
        private string _userPwd = String.Empty;

        public OnlineLoginViewModel(MainWindowViewModel mainWindowViewModel)
        {
            this.mainWindowViewModel = mainWindowViewModel;
            // Going through the property setter writes the same value back to
            // environmentInfo.AutoLogin and raises the change for the checkbox.
            isAutoLogin = Module_Main.environmentInfo.AutoLogin;
            if (Module_Main.environmentInfo.AutoLogin == true)
            {
                userId = Module_Main.environmentInfo.LoginID;
                userPwd = Module_Main.environmentInfo.LoginPassword;

                // With auto-login on, a login starts from the constructor itself, but only if both
                // stored credentials are present; otherwise the fields just show what was stored.
                if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(userPwd)) return;
                UserLogin();
            }
            else
            {
                userId = userPwd = String.Empty;
            }
        }

        public string userId
        {
            get
            {
                return _userId;
            }
            set
            {
                _userId = value;
                OnPropertyChanged("userId");
            }
        }

        public string userPwd
        {
            get
            {
                return _userPwd;
            }
            set
            {
                _userPwd = value;
                OnPropertyChanged("userPwd");
            }
        }

        public bool isAutoLogin
        {
            get
            { return _isAutoLogin; }
            set
            {
                _isAutoLogin = value;
                // Writes straight through, so toggling the checkbox changes the saved setting at
                // once, even before any login succeeds.
                Module_Main.environmentInfo.AutoLogin = _isAutoLogin;

                OnPropertyChanged("isAutoLogin");
            }
        }
        #endregion

        #region ViewModel 이벤트 바인딩
        private ICommand _FindAccountCommand;   //계정찾기 명령
        public ICommand FindAccountCommand
        {
            get
            {
                if (_FindAccountCommand == null)
                {
                    _FindAccountCommand = new RelayCommand(
                        param => this.mainWindowViewModel.VisibleIDX = (int)SnsPro.Windows.Win_MainWindow.WINDOW_IDX.PwdSearch);
                }

                return _FindAccountCommand;
            }
        }

        private ICommand _SignUPCommand;   //회원가입 명령
        public ICommand SignUPCommand
        {
            get
            {
                if (_SignUPCommand == null)
                {
                    _SignUPCommand = new RelayCommand(
                        param => this.mainWindowViewModel.VisibleIDX = (int)SnsPro.Windows.Win_MainWindow.WINDOW_IDX.Register1);
                }

                return _SignUPCommand;
            }
        }

        private ICommand _LoginCommand;   //로그인 명령
        public ICommand LoginCommand
        {
            get
            {
                if (_LoginCommand == null)
                {
                    _LoginCommand = new RelayCommand(
                        param => this.UserLogin());
                }
                return _LoginCommand;
            }
        }
        #endregion

        #region 서비스 로그인 부분
        /// <summary>
        /// Validates on the calling thread and shows a message and returns for an empty ID or
        /// password. It then hands the server work to LoginStart on a new thread stored in
        /// Module_Main.loginThread.
        /// </summary>
        private void UserLogin()
        {
            try
            {
                if (String.IsNullOrEmpty(userId))
                {
                    Module_Main.ShowMessageBox(null, "아이디를 입력해주세요.");
                    return;
                }

                if (String.IsNullOrEmpty(userPwd))
                {
                    Module_Main.ShowMessageBox(null, "비밀번호를 입력해주세요.");
                    return;
                }

                Module_Main.loginThread = new Thread(() =>
                {
                    LoginStart();
                });
                // Apartment state can only be set before Start, so this order matters; the
                // background flag lets the process exit without waiting for a pending login.
                Module_Main.loginThread.ApartmentState = System.Threading.ApartmentState.STA;
                Module_Main.loginThread.IsBackground = true;
                Module_Main.loginThread.Start();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Refills the fields when the page is shown again: with auto-login the stored ID is kept
        /// and the password is cleared, otherwise both are cleared.
        /// </summary>
        public void Initialize()
        {
            if (Module_Main.environmentInfo.AutoLogin == true)
            {
                userId = Module_Main.environmentInfo.LoginID;
                userPwd = String.Empty;

                if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(userPwd)) return;
            }
            else
            {
                userId = userPwd = String.Empty;
            }
        }
        /// <summary>
        /// Runs on the login thread, so every change to what the window shows is queued through the
        /// main window Dispatcher with BeginInvoke rather than done directly.
        /// </summary>
        private void LoginStart()
        {
            Module_Main._mainWindow.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.mainWindowViewModel.HideGrid();
                this.mainWindowViewModel.VisibleIDX = (int)SnsPro.Windows.Win_MainWindow.WINDOW_IDX.Loading;
            }));

            Module_Main.environmentInfo.AutoLogin = isAutoLogin;


            // Local copies fix the credentials used for both API calls and for saving, even if the
            // bound fields change while the calls run.
            var userId = this.userId;
            var userPwd = this.userPwd;
            var isOK = Helper.ApiHelper.UserLogin(userId, userPwd);
            if (isOK == true)
            {
                // resultData is cast with as, so a result of another type leaves
                // Module_Main.MyInfo null.
                RepData _data = Helper.ApiHelper.LoginCHK(userId, userPwd);
                if (_data != null)
                {
                    Module_Main.MyInfo = _data.resultData as MyInfo;

                    this.mainWindowViewModel.UserId = userId;
                    this.mainWindowViewModel.onlineDefaultViewModel.UserName = userId;

                    if (string.IsNullOrEmpty(Module_Main.EndDateTime) == false)
                    {
                        // Today is formatted as a date and parsed back to drop the time of day.
                        // For example, an end date 30 days after today gives 30 and the label
                        // D-30, 1234 days shows D-1,234, and today or any past date falls to D-0.
                        double leftDay = (DateTime.Parse(Module_Main.EndDateTime) - DateTime.Parse(System.DateTime.Now.ToString("yyyy-MM-dd"))).TotalDays;
                        if (leftDay > 0)
                        {
                            this.mainWindowViewModel.DDay = "D-" + leftDay.ToString("#,###");
                            this.mainWindowViewModel.onlineDefaultViewModel.DDay = "D-" + leftDay.ToString("#,###");
                        }
                        else
                        {
                            this.mainWindowViewModel.DDay = "D-0";
                            this.mainWindowViewModel.onlineDefaultViewModel.DDay = "D-0";
                        }
                    }
                    else
                    {
                        this.mainWindowViewModel.DDay = "D-0";
                        this.mainWindowViewModel.onlineDefaultViewModel.DDay = "D-0";
                    }
                }

                if (Module_Main.environmentInfo.AutoLogin)
                {
                    Module_Main.environmentInfo.LoginID = userId;
                    Module_Main.environmentInfo.LoginPassword = userPwd;
                }

                // Set whenever UserLogin succeeded, even if LoginCHK returned null and MyInfo and
                // the D-day labels were left as they were.
                Module_Main.IsLogin = true;
                Module_Main._mainWindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.mainWindowViewModel.HideGrid();
                    this.mainWindowViewModel.VisibleIDX = (int)SnsPro.Windows.Win_MainWindow.WINDOW_IDX.Default;
                }));

                // The payment check runs on its own background thread after the switch to the
                // default page has been queued, so the login thread does not wait for it.
                var th1 = new Thread(() =>
                {
                    Helper.ApiHelper.PayCheck();
                });
                th1.IsBackground = true;
                th1.Start();
            }
            else
            {
                // A false result from UserLogin returns to the login page with a message and
                // leaves the entered fields as they were.
                Module_Main._mainWindow.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.mainWindowViewModel.HideGrid();
                    this.mainWindowViewModel.VisibleIDX = (int)SnsPro.Windows.Win_MainWindow.WINDOW_IDX.Login;
                    Module_Main.ShowMessageBox("", "로그인 정보를 확인해주세요.");
                }));
            }
        }
        #endregion
    }
}
