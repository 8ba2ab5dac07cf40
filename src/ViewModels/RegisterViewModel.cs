/*
 * Backs the main sign-up form and makes sure the ID and email were checked for duplicates and the
 * phone number verified before an account is created. ChkId and ChkEmail store the last value the
 * server accepted in TempId and TempEmail, CertPhone requests a code that is kept in OTP, and
 * ChkPhone sets IsCert when the typed code matches. SignUp runs CHKALL, which compares the current
 * fields with those stored results. It then calls ApiHelper.ConfirmJoin and, on success, hands the
 * name to SignOKViewModel and shows the SignOK page. Init resets every field and every check
 * before a new registration.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Input;
using SnsPro.Utils;
using SnsPro.Helper;
using SnsPro.Models;

namespace SnsPro.ViewModels
{
    public class RegisterViewModel : ObservableObject, IPageViewModel
    {
        public MainWindowViewModel _mainWindowViewModel;  //메인 윈도우 객체

        public string Name
        {
            get { return "RegisterViewModel"; }
        }

        #region 변수 설정

        private string _userId = "";
        private string _userPwd = "";
        private string _userPwdConfirm = "";
        private string _userName = "";
        private string _userEmail = "";
        private string _userPhoneNum = "";
        private string _userPhoneNumConfirm = "";
        #endregion

        #region 명령 설정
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

        private ICommand _IdAlreadyCheckCommand;   //아이디 중복확인 명령
        public ICommand IdAlreadyCheckCommand
        {
            get
            {
                if (_IdAlreadyCheckCommand == null)
                {
                    _IdAlreadyCheckCommand = new RelayCommand(
                        param => ChkId());
                }
                return _IdAlreadyCheckCommand;
            }
        }

        private ICommand _EmailAlreadyCheckCommand;   //이메일주소 중복확인 명령
        public ICommand EmailAlreadyCheckCommand
        {
            get
            {
                if (_EmailAlreadyCheckCommand == null)
                {
                    _EmailAlreadyCheckCommand = new RelayCommand(
                        param => ChkEmail());
                }
                return _EmailAlreadyCheckCommand;
            }
        }

        private ICommand _CheckPhoneCommand;   //핸드폰인증 명령
        public ICommand CheckPhoneCommand
        {
            get
            {
                if (_CheckPhoneCommand == null)
                {
                    _CheckPhoneCommand = new RelayCommand(
                        param => CertPhone());
                }
                return _CheckPhoneCommand;
            }
        }

        private ICommand _CheckPhoneConfirmCommand;   //핸드폰 인증확인 명령
        public ICommand CheckPhoneConfirmCommand
        {
            get
            {
                if (_CheckPhoneConfirmCommand == null)
                {
                    _CheckPhoneConfirmCommand = new RelayCommand(
                        param => ChkPhone());
                }
                return _CheckPhoneConfirmCommand;
            }
        }
        #endregion

        /// <summary>
        /// Last ID and email that the server reported as available. CHKALL requires them to equal
        /// the current fields, so editing either one after its check forces another check.
        /// </summary>
        private string TempId;
        private bool IsChkId = false;
        /// <summary>
        /// Set only by a matching code in ChkPhone, and cleared by Init or by any change to the
        /// phone number.
        /// </summary>
        private bool IsCert = false;
        private string TempEmail = String.Empty;

        /// <summary>
        /// Verification code returned by ApiHelper.CertPhone; it is compared as plain text with
        /// what the user types.
        /// </summary>
        private string OTP = String.Empty;
        public RegisterViewModel(MainWindowViewModel mainWindowViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;
        }
        public void Init()
        {
            // The chained assignment runs right to left, so every setter fires and each bound
            // field is cleared in the view; IsCert and OTP are also reset explicitly on the next
            // lines.
            userPhoneNum = userPhoneNumConfirm = userName = userEmail = userPwdConfirm = userPwd = userId = TempEmail = String.Empty;
            IsChkId = IsCert = false;

            TempId = OTP = String.Empty;
        }

        #region 변수 설정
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

        public string userPwdConfirm
        {
            get
            {
                return _userPwdConfirm;
            }
            set
            {
                _userPwdConfirm = value;
                OnPropertyChanged("userPwdConfirm");
            }
        }

        public string userName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
                OnPropertyChanged("userName");
            }
        }

        public string userEmail
        {
            get
            {
                return _userEmail;
            }
            set
            {
                _userEmail = value;
                OnPropertyChanged("userEmail");
            }
        }

        public string userPhoneNum
        {
            get
            {
                return _userPhoneNum;
            }
            set
            {
                // A changed number has to be verified again.
                if (_userPhoneNum != value) { IsCert = false; OTP = String.Empty; }
                _userPhoneNum = value;
                OnPropertyChanged("userPhoneNum");
            }
        }

        public string userPhoneNumConfirm
        {
            get
            {
                return _userPhoneNumConfirm;
            }
            set
            {
                _userPhoneNumConfirm = value;
                OnPropertyChanged("userPhoneNumConfirm");
            }
        }
        #endregion

        #region 회원가입 시작
        public void SignUp()
        {
            // Nothing is sent unless every local check passes; CHKALL shows its own message for
            // the first rule that fails.
            if (CHKALL() == false) return;
            bool isOk = Helper.ApiHelper.ConfirmJoin(userId, userPwd, userPwdConfirm, userName, userPhoneNum, userEmail);
            if (isOk == true)
            {
                // The SignOK page is filled before it becomes visible, and it receives the entered
                // name, not the ID.
                this._mainWindowViewModel.SignOKViewModel.init(this.userName);
                this._mainWindowViewModel.VisibleIDX = (int)SnsPro.Windows.Win_MainWindow.WINDOW_IDX.SignOK;
            }
        }
        #endregion

        #region 핸드폰인증 시작
        /// <summary>
        /// Requests a verification code only if the number is non-empty, all digits, and 10 or 11
        /// characters long. For example, ten digits pass, while nine digits or a number with a
        /// hyphen are stopped with a message.
        /// </summary>
        private void CertPhone()
        {
            if (string.IsNullOrEmpty(userPhoneNum))
            {
                Module_Main.ShowMessageBox("", "전화번호를 입력해주세요.");
                return;
            }
            bool isNum = Regex.IsMatch(userPhoneNum, @"^[0-9]+$");
            
            if (!isNum)
            {
                Module_Main.ShowMessageBox("", "숫자만 입력해주세요.");
                return;
            }

            if (userPhoneNum.Length != 11 && userPhoneNum.Length != 10)
            {
                Module_Main.ShowMessageBox("", "전화번호를 정확히 입력해주세요.");
                return;
            }
            var returnValue = ApiHelper.CertPhone(userPhoneNum);
            // An empty reply leaves OTP as it was, so a code from an earlier request still counts.
            if (string.IsNullOrEmpty(returnValue) == false)
            {
                OTP = returnValue;
            }
        }
        #endregion

        #region 핸드폰 인증확인
        /// <summary>
        /// A code must have been requested first, and the typed code must match OTP exactly,
        /// character for character.
        /// </summary>
        private void ChkPhone()
        {
            if (string.IsNullOrEmpty(OTP))
            {
                Module_Main.ShowMessageBox("", "인증번호 발송 후 다시 시도해주세요.");
                return;
            }

            if (string.IsNullOrEmpty(userPhoneNumConfirm))
            {
                Module_Main.ShowMessageBox("", "인증번호를 입력해주세요.");
                return;
            }
            if (OTP == userPhoneNumConfirm)
            {
                Module_Main.ShowMessageBox("", "인증완료 되었습니다.");
                IsCert = true;
            }
            else
            {
                Module_Main.ShowMessageBox("", "인증 실패 인증번호를 다시 확인하여 주세요");
            }
        }
        #endregion

        #region 아이디 중복확인
        private void ChkId()
        {
            if (string.IsNullOrEmpty(userId))
            {
                Module_Main.ShowMessageBox("", "아이디를 입력해주세요.");
                return;
            }

            RepData repData = ApiHelper.CheckedID(userId);
            // The server's result is compared through its string form, so only a value that prints
            // as "True", such as a boolean true, counts as available.
            if (repData.resultData.ToString() == "True")
            {
                TempId = userId;
                IsChkId = true;
            }
            else
            {
                // A refused ID clears TempId, so CHKALL blocks sign-up until a later check
                // succeeds; no message is shown here.
                TempId = string.Empty;
                IsChkId = false;
            }
        }
        #endregion

        #region 이메일 중복확인
        private void ChkEmail()
        {
            if (string.IsNullOrEmpty(userEmail))
            {
                Module_Main.ShowMessageBox("", "이메일을 입력해주세요.");
                return;
            }

            RepData repData = ApiHelper.CheckedEmail(userEmail);
            if (repData.resultData.ToString() == "True")
            {
                TempEmail = userEmail;
            }
            else
            {
                TempEmail = string.Empty;
            }
        }
        #endregion

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure with a message. The order is:
        /// required fields; that the ID and email match their duplicate checks; the password
        /// confirmation; the email format; and last, the phone verification.
        /// </summary>
        public bool CHKALL()
        {
            if (string.IsNullOrEmpty(userId))
            {
                Module_Main.ShowMessageBox("", "아이디를 입력해주세요.");
                return false;
            }

            if (string.IsNullOrEmpty(userEmail))
            {
                Module_Main.ShowMessageBox("", "이메일을 입력해주세요.");
                return false;
            }

            if (string.IsNullOrEmpty(userPwd))
            {
                Module_Main.ShowMessageBox("", "비밀번호를 입력해주세요.");
                return false;
            }

            if (string.IsNullOrEmpty(userName))
            {
                Module_Main.ShowMessageBox("", "이름을 입력해주세요.");
                return false;
            }

            if (string.IsNullOrEmpty(userPhoneNum))
            {
                Module_Main.ShowMessageBox("", "전화번호를 입력해주세요.");
                return false;
            }

            if (TempId != userId)
            {
                Module_Main.ShowMessageBox("", "아이디 중복확인 후 다시시도 해주세요.");
                return false;
            }

            if (TempEmail != userEmail)
            {
                Module_Main.ShowMessageBox("", "이메일 중복확인 후 다시시도 해주세요.");
                return false;
            }

            if (userPwd != userPwdConfirm)
            {
                Module_Main.ShowMessageBox("", "비밀번호가 일치하지 않습니다.");
                return false;
            }

            if (string.IsNullOrEmpty(userEmail))
            {
                Module_Main.ShowMessageBox("", "이메일을 입력해주세요.");
                return false;
            }

            Regex reg = new Regex(@"^[a-zA-Z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-zA-Z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-zA-Z0-9](?:[a-zA-Z0-9-]*[a-zA-Z0-9])?\.)+[a-zA-Z0-9](?:[a-zA-Z0-9-]*[a-zA-Z0-9])?$");
            Match isMail = reg.Match(userEmail);
            // Splitting on '@' gives more than two parts when the address has more than one '@',
            // which is also rejected.
            var emailCheck = userEmail.Split('@');
            if (isMail.Success == false || emailCheck.Length > 2)
            {
                Module_Main.ShowMessageBox("", "이메일 형식으로 입력해 주세요.");
                return false;
            }

            if (IsCert == false)
            {
                Module_Main.ShowMessageBox("", "인증 후 사용부탁드립니다.");
                return false;
            }

            return true;
        }


        public void SignUpCancel()
        {
            // The answer is read from Module_Main.IsYesNo right after the question. On yes, the
            // page changes to login without clearing the fields here.
            Module_Main.ShowQuestionBox("", "작성한 등록정보는 모두 삭제됩니다. 계속 진행하시겠습니까?");

            if (Module_Main.IsYesNo == false) return;

            _mainWindowViewModel.VisibleIDX = (int)SnsPro.Windows.Win_MainWindow.WINDOW_IDX.Login;
        }
    }
}
