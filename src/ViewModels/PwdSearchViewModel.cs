/*
 * Backs the account-search page, which has an ID-lookup mode and a password-lookup mode sharing
 * the same name, email and phone fields. Visible holds "0" for ID lookup and "1" for password
 * lookup. IDCommand and PWCommand switch it and clear the fields, and IdSearchOkCommand reads it
 * to send either the name and phone or the name, email and phone to ApiHelper. The other commands
 * navigate through the shared MainWindowViewModel or open the homepage in the default browser.
 */
using SnsPro.Utils;
using SnsPro.Helper;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Input;

namespace SnsPro.ViewModels
{
    public class PwdSearchViewModel : ObservableObject, IPageViewModel   //계정 정보 찾기
    {
        private MainWindowViewModel MainWindowModel;

        public string Name
        {
            get { return "PwdSearchViewModel"; }
        }

        private string _userEmail = "";
        private string _userName = "";
        private string _userHP = "";
        private string _Visible = "0";

        public PwdSearchViewModel(MainWindowViewModel mainWindowModel)
        {
            MainWindowModel = mainWindowModel;
            // The chained assignment runs right to left, so all three setters fire and the bound
            // fields start empty.
            userName = userHP = userEmail = String.Empty;
        }

        public string userEmail
        {
            get { return _userEmail; }
            set { _userEmail = value; OnPropertyChanged("userEmail"); }
        }

        public string userName
        {
            get { return _userName; }
            set { _userName = value; OnPropertyChanged("userName"); }
        }

        public string userHP
        {
            get { return _userHP; }
            set { _userHP = value; OnPropertyChanged("userHP"); }
        }

        /// <summary>
        /// A string mode flag rather than a bool; the view is bound to it, and IdSearchOkCommand
        /// treats any value other than "0" as password lookup.
        /// </summary>
        public string Visible
        {
            get
            { return _Visible; }
            set
            {
                _Visible = value; RaisePropertyChanged("Visible");
            }
        }

        #region Relay 연결
        private ICommand _CancelCommand;   //로그인화면으로 돌아가기 명령
        public ICommand CancelCommand
        {
            get
            {
                if (_CancelCommand == null)
                {
                    _CancelCommand = new RelayCommand(param => MainWindowModel.VisibleIDX = (int)SnsPro.Windows.Win_MainWindow.WINDOW_IDX.Login);
                }
                return _CancelCommand;
            }
        }

        private ICommand _NoticeCommand;   //공지사항으로 이동
        public ICommand NoticeCommand
        {
            get
            {
                if (_NoticeCommand == null)
                {
                    _NoticeCommand = new RelayCommand(param => MainWindowModel.VisibleIDX = (int)SnsPro.Windows.Win_MainWindow.WINDOW_IDX.Notice);
                }
                return _NoticeCommand;
            }
        }

        private ICommand _PWCommand;   //PW조회 명령
        public ICommand PWCommand
        {
            get
            {
                if (_PWCommand == null)
                {
                    _PWCommand = new RelayCommand(
                        param =>
                        {
                            // Switching modes clears what was typed, so values entered for one
                            // lookup are not sent by the other.
                            userName = userEmail = userHP = String.Empty;
                            Visible = "1";
                        });
                }
                return _PWCommand;
            }
        }

        private ICommand _IDCommand;   //ID 조회 명령
        public ICommand IDCommand
        {
            get
            {
                if (_IDCommand == null)
                {
                    _IDCommand = new RelayCommand(
                        param =>
                        {
                            userName = userEmail = userHP = String.Empty;
                            Visible = "0";
                        });
                }
                return _IDCommand;
            }
        }

        private ICommand _GotoHPCommand;   //홈페이지 이동 명령
        public ICommand GotoHPCommand
        {
            get
            {
                if (_GotoHPCommand == null)
                {
                    _GotoHPCommand = new RelayCommand(param => GotoHP());
                }
                return _GotoHPCommand;
            }
        }

        private ICommand _IdSearchOkCommand;   //ID/PW 조회 명령
        public ICommand IdSearchOkCommand
        {
            get
            {
                if (_IdSearchOkCommand == null)
                {
                    _IdSearchOkCommand = new RelayCommand(
                        param =>
                        {
                            if (Visible == "0")
                            {
                                FindID();
                            }
                            else
                            {
                                FindPW();
                            }
                        });
                }

                return _IdSearchOkCommand;
            }
        }

        #endregion

        #region 아이디 찾기
        private void FindID()
        {
            // Only the name and phone go into an ID lookup; the email field is not used in this
            // mode.
            ApiHelper.FindID(userName, userHP);
        }
        #endregion

        #region 비밀번호 찾기
        private void FindPW()
        {
            ApiHelper.FindPW(userName, userEmail, userHP);
        }
        #endregion

        /// <summary>
        /// Process.Start with a web address opens it in the default browser. Any failure to start
        /// it is caught and ignored, so the page stays usable.
        /// </summary>
        private void GotoHP()
        {
            try
            {
                Process.Start("https://www.vendor-shop.example/");
            }
            catch { }
        }

        /// <summary>
        /// Clears the inputs but leaves Visible, so the page reopens in whichever mode was last
        /// selected.
        /// </summary>
        public void init()
        {
            userName = userEmail = userHP = String.Empty;
        }

        /// <summary>
        /// Two instances are equal when they hold MainWindowViewModels that the default equality
        /// comparer finds equal; the typed field values play no part.
        /// </summary>
        public override bool Equals(object obj)
        {
            PwdSearchViewModel other = obj as PwdSearchViewModel;
            return other != null && EqualityComparer<MainWindowViewModel>.Default.Equals(MainWindowModel, other.MainWindowModel);
        }
    }
}
