/*
 * Shows the sign-up completion page with the new member's name and a command back to the login
 * page.
 */
using System.Windows.Input;
using SnsPro.Utils;

namespace SnsPro.ViewModels
{
    public class SignOKViewModel : ObservableObject, IPageViewModel
    {
        private MainWindowViewModel _mainWindowViewModel;  //메인 윈도우 객체

        public string Name
        {
            get { return "SignUpOkViewModel"; }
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

        private string _userId = string.Empty;
  
        public SignOKViewModel(MainWindowViewModel mainWindowViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;
        }
        /// <summary>
        /// RegisterViewModel passes the entered name, so userId ends up as that name with the
        /// suffix "님" appended; for example, an input of "abc" becomes "abc님".
        /// </summary>
        public void init(string signUpUserId)
        {
            userId = signUpUserId +"님";
        }

        #region Relay 연결
        private ICommand _GotoMainCommand;   //로그인화면으로 돌아가기 명령
        public ICommand GotoMainCommand
        {
            get
            {
                if (_GotoMainCommand == null)
                {
                    _GotoMainCommand = new RelayCommand(
                        param => GotoLogin()
                    );
                }
                return _GotoMainCommand;
            }
        }
        #endregion
 
        /// <summary>
        /// Only changes VisibleIDX on the shared MainWindowViewModel; the page's own text stays
        /// until init is called again.
        /// </summary>
        public void GotoLogin()
        {
            _mainWindowViewModel.VisibleIDX = (int)SnsPro.Windows.Win_MainWindow.WINDOW_IDX.Login;
        }
    
  
    }
}
