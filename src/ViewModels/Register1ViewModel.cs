/*
 * Backs the first sign-up step, where the user reads the service terms and the
 * personal-information terms and must agree to both. The constructor loads both texts from
 * ApiHelper.GETTerm, and the three checkboxes are bound to IsOK1, IsOK2 and IsOKAll. SignUp moves
 * to the Register2 page only when both individual agreements are set.
 */
using System.Windows.Input;
using SnsPro.Utils;
using SnsPro.Helper;
using Newtonsoft.Json.Linq;

namespace SnsPro.ViewModels
{
    public class Register1ViewModel : ObservableObject, IPageViewModel
    {
        public MainWindowViewModel _mainWindowViewModel;  //메인 윈도우 객체

        public string Name
        {
            get { return "RegisterViewModel"; }
        }

        /// <summary>
        /// Agreement flags: the first two belong to the individual checkboxes, the third to the
        /// agree-all checkbox that AllCheck copies into them.
        /// </summary>
        private bool _IsOK1 = false;
        private bool _IsOK2 = false;
        private bool _IsOKAll = false;

        private string _Context1 = "";
        private string _Context2 = "";

        #region 명령 설정
        private ICommand _AllCheckCommand;   //전체동의 체크 명령
        public ICommand AllCheckCommand
        {
            get
            {
                if (_AllCheckCommand == null)
                {
                    _AllCheckCommand = new RelayCommand(
                        param => AllCheck());
                }
                return _AllCheckCommand;
            }
        }

        private ICommand _CancelCommand;   //회원가입 취소 명령
        public ICommand CancelCommand
        {
            get
            {
                if (_CancelCommand == null)
                {
                    _CancelCommand = new RelayCommand(
                        param => SignUpCancel());
                }
                return _CancelCommand;
            }
        }

        private ICommand _SignOkCommand;   //회원가입 확인 명령
        public ICommand SignOkCommand
        {
            get
            {
                if (_SignOkCommand == null)
                {
                    _SignOkCommand = new RelayCommand(
                        param => SignUp());
                }
                return _SignOkCommand;
            }
        }
        #endregion

        #region 변수 설정
        public bool IsOK1
        {
            get { return _IsOK1; }
            set { _IsOK1 = value; RaisePropertyChanged("IsOK1"); }
        }

        public bool IsOK2
        {
            get { return _IsOK2; }
            set { _IsOK2 = value; RaisePropertyChanged("IsOK2"); }
        }

        public bool IsOKAll
        {
            get { return _IsOKAll; }
            set { _IsOKAll = value; RaisePropertyChanged("IsOKAll"); }
        }

        public string Context1
        {
            get { return _Context1; }
            set { _Context1 = value; RaisePropertyChanged("Context1"); }
        }

        public string Context2
        {
            get { return _Context2; }
            set { _Context2 = value; RaisePropertyChanged("Context2"); }
        }
        #endregion

        public Register1ViewModel(MainWindowViewModel mainWindowViewModel)
        {
            IsOK2 = IsOKAll = IsOK1 = false;
            _mainWindowViewModel = mainWindowViewModel;

            // The terms are fetched synchronously while the view model is built, and the returned
            // object has to contain both the di_terms and di_personal_information keys for the two
            // texts to be filled.
            JObject _data = ApiHelper.GETTerm();
            Context1 = _data["di_terms"].ToString();
            Context2 = _data["di_personal_information"].ToString();
        }


        private void SignUp()
        {
            // Only the two individual flags are tested, so IsOKAll on its own does not matter
            // here.
            if(!IsOK1 || !IsOK2)
            {
                Module_Main.ShowMessageBox("", "이용약관에 모두 동의 후 다시 시도해주세요.");
                return;
            }
            _mainWindowViewModel.VisibleIDX = (int)SnsPro.Windows.Win_MainWindow.WINDOW_IDX.Register2;
        }

        private void AllCheck()
        {
            // Copies the current agree-all value into both flags, so unchecking agree-all also
            // clears both.
            IsOK1 = IsOK2 = IsOKAll;
        }

        public void SignUpCancel()
        {
            // The answer is read from Module_Main.IsYesNo right after the question box; a false
            // answer keeps the user on this page.
            Module_Main.ShowQuestionBox("", "로그인 화면으로 돌아가시겠습니까?");

            if (Module_Main.IsYesNo == false) return;

            _mainWindowViewModel.VisibleIDX = (int)SnsPro.Windows.Win_MainWindow.WINDOW_IDX.Login;
        }
    }
}
