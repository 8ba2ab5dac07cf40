/*
 * Holds the program's shared static state and helpers: slots for background job threads,
 * references to open windows, login, payment and environment values, and utility routines. The
 * IsXWorking checks read the thread slots. WindowClose and the message boxes read the window slots
 * to decide what to close and which window owns a dialog. ReadEnvironmentInfo loads settings from
 * the registry and gives the shared DES object its key and IV, which DecryptData then uses;
 * EncryptData builds its own DES object from desKey. Errors are written to timestamped files under
 * the Exception folder and shown through custom dialogs, with a WinForms fallback.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SnsPro
{
    public class Module_Main
    {
        //프로그램의 전역변수의 사용이 필요할경우 본 영역내 선언후 클래스내 필드와 연결짓는다.

        public static Thread loginThread;


        /// <summary>
        /// Several of these slots are read by the IsXWorking checks below, which treat a null or
        /// finished thread as idle and report work only while the thread is alive.
        /// </summary>
        public static Thread fileThread;
        public static Thread bandWorkThread;
        public static Thread bandBackWorkThread;
        public static Thread kakaoBackWorkThread;
        public static Thread kakaoAccountCertThread;
        public static Thread kakaoGetPostThread;
        public static Thread saveThread;
        public static Thread reserveThread;

        /// <summary>
        /// WindowClose uses these slots to decide whether to hide or close a window. _mainWindow is
        /// also the default owner of message and question boxes.
        /// </summary>
        public static Window _mainWindow { get; set; } = null;
        public static Window _writeWindow { get; set; } = null;
        public static Window _setBandListWindow { get; set; } = null;
        public static Window _setChanelListWindow { get; set; } = null;
        public static Window _webBrowserWindow { get; set; } = null;

        /// <summary>
        /// Eight ASCII bytes, matching the DES key and block size. EncryptData and
        /// ReadEnvironmentInfo use these same bytes as both key and IV.
        /// </summary>
        public static byte[] desKey = Encoding.ASCII.GetBytes("ABCDEFGH");
        /// <summary>
        /// Directory of the executable; SaveExceptionMessage builds its log path from it.
        /// </summary>
        public static string startupPath { get; set; } = System.Windows.Forms.Application.StartupPath;
        /// <summary>
        /// Holds only a folder name with a leading backslash, so it is a path suffix rather than a
        /// full path.
        /// </summary>
        public static string tempPath { get; set; } = "\\Temp";

        /// <summary>
        /// 홈페이지 주소.
        /// </summary>
        public static string homePageUrl { get; set; } = "https://ralletra.example/";

        public static readonly string regPath = "Software\\Ralletra\\" + "SNS등록기PRO";
        public static readonly string productName = "SNS등록기PRO";

        public static Models.EnvironmentInfoType environmentInfo = new Models.EnvironmentInfoType();
        /// <summary>
        /// Shared DES instance, read only by DecryptData. It gets its Key and IV from desKey only
        /// in ReadEnvironmentInfo, so decrypting EncryptData output depends on that call having run
        /// first.
        /// </summary>
        public static DESCryptoServiceProvider DES = new DESCryptoServiceProvider();

        /// <summary>
        /// 슬라이딩뷰 yes or no.
        /// - Yes
        /// - No
        /// </summary>
        public static bool IsYesNo = false;

        /// <summary>
        /// 로그인 되어 있는 상태인가?
        /// </summary>
        public static bool IsLogin = false;

        /// <summary>
        /// 작업 중지완료시 중지작업 수행 할 수 있도록 변수 맞추어두기
        /// </summary>
        public static bool IsWorkStop = false;

        /// <summary>
        /// Html 파싱시 백그라운드로 할 browser.
        /// </summary>
        public static Windows.Win_WebBrowser webBrowserView = null;

        public static bool IsFirst = true;

        /// <summary>
        /// 결제 완료 체크
        /// </summary>
        public static bool IsPay = true;

        /// <summary>
        /// 서비스 시작 날짜
        /// </summary>
        public static string StartDateTime = "";

        /// <summary>
        /// 서비스 종료 날짜
        /// </summary>
        public static string EndDateTime = "";

        /// <summary>
        /// Web -> App 키 범위
        /// </summary>
        public static string Pay_key = "";

        /// <summary>
        /// 상품금액 범위
        /// </summary>
        public static string Product_Price = "";

        /// <summary>
        /// 상품명
        /// </summary>
        public static string ProductName = "SNSPro";

        /// <summary>
        /// User_Table
        /// </summary>
        public static Models.BankInformation bankInformation = new Models.BankInformation();

        /// <summary>
        /// User_MyInfo
        /// </summary>
        public static Models.MyInfo MyInfo = new Models.MyInfo();

        /// <summary>
        /// 하드디스크 정보 획득함수
        /// </summary>
        /// <returns></returns>
        public static string hdd()
        {
            // Queries WMI for the C: logical disk and returns its volume serial number as text.
            // There is no catch here, so any WMI failure reaches the caller.
            ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"C:\"");
            disk.Get();
            return disk["VolumeSerialNumber"].ToString();
        }

        public static string EncryptData(String Data) //data 와keyy 세팅
        {
            // Empty input returns an empty string without encrypting, and DecryptData does the
            // same, so an empty value round-trips as empty.
            if (Data.Length == 0)
            {
                return "";
            }
            try
            {
                DESCryptoServiceProvider objDESCrypto = new DESCryptoServiceProvider();																						// 암호화 DES 객체 생성             

                MemoryStream objMemStream = new MemoryStream();

                // Key and IV are both desKey, matching what ReadEnvironmentInfo assigns to DES for
                // decryption.
                CryptoStream objCryptoStream = new CryptoStream(objMemStream,
                    objDESCrypto.CreateEncryptor(desKey, desKey), CryptoStreamMode.Write);

                byte[] byteText = System.Text.Encoding.UTF8.GetBytes(Data);

                objCryptoStream.Write(byteText, 0, byteText.Length);

                // FlushFinalBlock writes the padded last block; without it the tail of the data
                // would be missing from the output.
                objCryptoStream.FlushFinalBlock();

                objCryptoStream.Dispose();

                // The ciphertext is returned as Base64 text, which DecryptData reverses with
                // Convert.FromBase64String.
                return Convert.ToBase64String(objMemStream.ToArray());
            }
            catch (Exception ex)
            {
                // A failure logs the exception text, shows a dialog and returns an empty string,
                // so the result alone does not distinguish a failure from empty input.
                ShowMessageBox("", "데이터 암호화중 문제가 발생하였습니다. 잠시후 다시 시도해주세요.", ex.ToString());

                return "";
            }
        }

        public static string DecryptData(String Data)
        {
            if (Data.Length == 0)
            {
                return "";
            }
            try
            {
                MemoryStream objMemStream = new MemoryStream();

                CryptoStream objCryptoStream = new CryptoStream(objMemStream, DES.CreateDecryptor(), CryptoStreamMode.Write);

                // Malformed Base64, or ciphertext made with a different key, throws here or at
                // FlushFinalBlock and lands in the catch below.
                byte[] byteText = Convert.FromBase64String(Data);

                objCryptoStream.Write(byteText, 0, byteText.Length);

                objCryptoStream.FlushFinalBlock();

                objCryptoStream.Dispose();

                // GetBuffer returns the stream's whole internal buffer, which can be longer than
                // the written bytes and is filled with zeros past them; removing NUL characters
                // strips that tail from the decoded text.
                return Encoding.UTF8.GetString(objMemStream.GetBuffer()).Replace("\0", "");

            }
            catch (Exception ex)
            {
                ShowMessageBox("", "데이터 복호화중 문제가 발생하였습니다. 잠시후 다시 시도해주세요.", ex.ToString());

                return "";
            }
        }

        public static void ReadEnvironmentInfo()
        { //환경정보 불러오기
            try
            {
                // Flags are parsed with bool.Parse, which throws on anything other than True or
                // False in any casing. Any throw in this block skips to the empty catch, so the
                // fields after it, including the DES key and IV, stay unset.
                environmentInfo.LoginIDSaveFlag = bool.Parse(Models.Module_Registry.ReadRegKey(regPath, "LoginIDSaveFlag", true).ToString());

                environmentInfo.AutoLogin = bool.Parse(Models.Module_Registry.ReadRegKey(regPath, "AutoLogin", false).ToString());

                environmentInfo.Guid = (string)Models.Module_Registry.ReadRegKey(regPath, "GUID", Guid.NewGuid().ToString());

                environmentInfo.ReadAlarmDate = Models.Module_Registry.ReadRegKey(regPath, "ReadAlarmDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")).ToString();

                environmentInfo.LoginIDSaveFlag = bool.Parse(Models.Module_Registry.ReadRegKey(regPath, "LoginIDSaveFlag", true).ToString());

                // The key and IV must be set before the password is decrypted below, because
                // DecryptData uses this DES object.
                DES.Key = desKey;
                DES.IV = desKey;

                environmentInfo.LoginID = (string)Models.Module_Registry.ReadRegKey(regPath, "LoginID", "");

                // The stored value goes through DecryptData, so it must be Base64 text encrypted
                // with the same key and IV. An empty value yields an empty password.
                environmentInfo.LoginPassword = DecryptData((string)Models.Module_Registry.ReadRegKey(regPath, "LoginPassword", ""));

                //임시경로 체크.
                Directory.CreateDirectory(environmentInfo.FileReceivePath);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 예약 작업 중인지 체크
        /// </summary>
        public static bool IsReserveWorking()
        {
            // Returns true only while the thread exists and is alive, and also shows a notice in
            // that case, so callers can just abort. A null or finished thread returns false
            // without a message.
            if (reserveThread != null)
            {
                //작업 중이면
                if (reserveThread.IsAlive)
                {
                    ShowMessageBox("", "예약 작업 대기 중 입니다.");
                    return true;
                }
                else return false;
            }
            else return false;
        }

        /// <summary>
        /// 밴드 게시글 작업 중인지 체크
        /// </summary>
        /// <returns></returns>
        public static bool IsBandPostWorking()
        {
            // The checks from here on repeat the IsReserveWorking pattern, each with its own
            // thread slot and notice text.
            if (bandWorkThread != null)
            {
                //작업 중이면
                if (bandWorkThread.IsAlive)
                {
                    ShowMessageBox("", "작업 중 입니다.");
                    return true;
                }
                else return false;
            }
            else return false;
        }

        /// <summary>
        /// 밴드 게시글 & 계정 백그라운드 작업 중인지 체크
        /// </summary>
        /// <returns></returns>
        public static bool IsBandBackWorking()
        {
            if (bandBackWorkThread != null)
            {
                //작업 중이면
                if (bandBackWorkThread.IsAlive)
                {
                    ShowMessageBox("", "작업 중 입니다.");
                    return true;
                }
                else return false;
            }
            else return false;
        }

        /// <summary>
        /// 카카오 백그라운드 작업 중인지 체크
        /// </summary>
        /// <returns></returns>
        public static bool IsKakaoBackWorking()
        {
            if (kakaoBackWorkThread != null)
            {
                //작업 중이면
                if (kakaoBackWorkThread.IsAlive)
                {
                    ShowMessageBox("", "작업 중 입니다.");
                    return true;
                }
                else return false;
            }
            else return false;
        }

        /// <summary>
        /// 카카오 계정 검증 작업 중인지 체크
        /// </summary>
        /// <returns></returns>
        public static bool IsKakaoAccountCert()
        {
            if (kakaoAccountCertThread != null)
            {
                //작업 중이면
                if (kakaoAccountCertThread.IsAlive)
                {
                    ShowMessageBox("", "계정 검증 중 입니다.");
                    return true;
                }
                else return false;
            }
            else return false;
        }

        /// <summary>
        /// 카카오 게시글 조회 중인지 체크
        /// </summary>
        /// <returns></returns>
        public static bool IsKakaoGetPost()
        {
            if (kakaoGetPostThread != null)
            {
                //작업 중이면
                if (kakaoGetPostThread.IsAlive)
                {
                    ShowMessageBox("", "게시글 조회 중 입니다.");
                    return true;
                }
                else return false;
            }
            else return false;
        }

        /// <summary>
        /// 조건에 따라 윈도우를 닫는다.
        /// </summary>
        /// <param name="window"></param>
        public static void WindowClose(Window window)
        {
            // The main window is only hidden, so the application keeps running. The other tracked
            // windows are closed and their slots set to null. Null or untracked windows are
            // ignored.
            if (window != null && window == _mainWindow)
            {
                _mainWindow.Hide();
            }
            else if (window != null && window == _writeWindow)
            {
                _writeWindow.Close();
                _writeWindow = null;
            }
            else if (window != null && window == _webBrowserWindow)
            {
                _webBrowserWindow.Close();
                _webBrowserWindow = null;
            }
            else if (window != null && window == _setBandListWindow)
            {
                _setBandListWindow.Close();
                _setBandListWindow = null;
            }
            else if (window != null && window == _setChanelListWindow)
            {
                _setChanelListWindow.Close();
                _setChanelListWindow = null;
            }
        }

        /// <summary>
        /// 실행중인 프로그램이 여러개가 있는지 검토하여 중복이면 true 를 반환.
        /// </summary>
        /// <returns></returns>
        public static bool GetOverlapStatus()
        {
            try
            {
                // The current process counts too, so more than one match means another instance
                // named Application.ProductName is running. Any failure is logged and treated as a
                // duplicate, which makes App shut down.
                if (System.Diagnostics.Process.GetProcessesByName(System.Windows.Forms.Application.ProductName).GetLength(0) > 1) return true;
                return false;
            }
            catch (Exception e)
            {
                SaveExceptionMessage(e.ToString());
                return true;
            }
        }

        /// <summary>
        /// Enum
        /// YesNo Flag
        /// 파라메터는 Yes , No
        /// </summary>
        /// <param name="Type"></param>
        public static void YesNo(string Type)
        {
            // Only the exact strings "No" and "Yes" change IsYesNo. Any other value, including
            // other casing, leaves it as it was.
            if (Type == "No") IsYesNo = false;
            if (Type == "Yes") IsYesNo = true;
        }

        /// <summary>
        /// 창을 숨긴다
        /// </summary>
        /// <param name="window"></param>
        public static void WindowMiniMize(Window window) { window.WindowState = WindowState.Minimized; }

        /// <summary>
        /// 개별파일 Exception 저장.
        /// </summary>
        /// <param name="text"></param>
        public static void SaveExceptionMessage(string text)
        {
            try
            {
                System.Diagnostics.Debug.WriteLine("SaveExceptionMessage::" + text);

                // The file name is the current time to the second, so two messages within one
                // second overwrite each other. If the Exception folder does not exist, the write
                // throws and the empty catch drops the message.
                File.WriteAllBytes(Module_Main.startupPath + "\\Exception\\" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".txt", System.Text.Encoding.UTF8.GetBytes(text));
            }
            catch { }
        }

        /// <summary>
        /// 질문에 대해 예  or 아니오로 응답 받으며  , this.binding = Module_Main.IsYesNo
        /// data 값은 디버그시 예외에 대한 로깅 텍스트 창.
        /// </summary>
        /// <param name="Title"></param>
        /// <param name="Prompt"></param>
        /// <param name="Data"></param>
        public static void ShowQuestionBox(string Title, string Prompt, string Data = null, Window OwnerWindow = null)
        {
            //기능적 예외는 기록할 필요가 없으므로 다른 Debug는 필요.
            if (string.IsNullOrEmpty(Data) == false)
                SaveExceptionMessage(Data);

            try
            {
                var messageBox = new Windows.Win_QuestionBox();

                //프로퍼티 오버라이드
                if (OwnerWindow != null)
                    messageBox.Owner = OwnerWindow;//지정 윈도우에 대하여
                else if (_mainWindow != null)
                    messageBox.Owner = _mainWindow;//보통 메시지 박스는 메인윈도우 기준으로 출력 할 수 있도록 함.
                else
                    messageBox.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                if (!string.IsNullOrEmpty(Title))
                    messageBox.Title = Title;
                else
                    messageBox.Title = Module_Main.productName;

                if (!string.IsNullOrEmpty(Title))
                    messageBox.Label_Title.Content = Title;

                // If neither the window's own label text nor Title gave a title, productName is
                // used. A null Content would throw here and reach the fallback below.
                if (string.IsNullOrEmpty(messageBox.Label_Title.Content.ToString()))
                    messageBox.Label_Title.Content = productName;

                // A one-line prompt equals Rows[0], so both branches show the whole prompt text.
                string[] Rows = Prompt.Split('\n');
                if (Rows.Length == 1)
                {
                    messageBox.Description_Label1.Text = Rows[0];
                }
                else
                {
                    messageBox.Description_Label1.Text = Prompt;
                }

                messageBox.Topmost = true;
                // ShowDialog blocks the caller until the box is closed.
                messageBox.ShowDialog();
            }
            catch (Exception)
            {
                // If building or showing the dialog throws, for example when a WPF window is
                // created on a non-STA background thread, the prompt is shown in a plain WinForms
                // box through the application dispatcher instead.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    System.Windows.Forms.MessageBox.Show(Prompt);
                }));
            }

        }

        /// <summary>
        /// Yes() == 확인에 대한 확답 콜백.
        /// data 값은 디버그시 예외에 대한 로깅 텍스트 창.
        /// </summary>
        /// <param name="Title"></param>
        /// <param name="Prompt"></param>
        /// <param name="Data"></param>
        public static void ShowMessageBox(string Title, string Prompt, string Data = null, Window OwnerWindow = null, int n = 0)
        {
            //기능적 예외는 기록할 필요가 없으므로 다른 Debug는 필요.
            if (string.IsNullOrEmpty(Data) == false)
                SaveExceptionMessage(Data);

            try
            {
                // The dialog gets the same owner, title and prompt rules as in ShowQuestionBox.
                var messageBox = new Windows.Win_MessageBox();

                //프로퍼티 오버라이드
                if (OwnerWindow != null)
                    messageBox.Owner = OwnerWindow;//지정 윈도우에 대하여
                else if (Module_Main._mainWindow != null)
                    messageBox.Owner = Module_Main._mainWindow;//보통 메시지 박스는 메인윈도우 기준으로 출력 할 수 있도록 함.
                else
                    messageBox.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                if (!string.IsNullOrEmpty(Title))
                    messageBox.Title = Title;
                else
                    messageBox.Title = Module_Main.productName;

                if (!string.IsNullOrEmpty(Title))
                    messageBox.Label_Title.Content = Title;

                if (string.IsNullOrEmpty(messageBox.Label_Title.Content.ToString()))
                    messageBox.Label_Title.Content = productName;

                string[] Rows = Prompt.Split('\n');
                if (Rows.Length == 1)
                {
                    messageBox.Description_Label1.Text = Rows[0];
                }
                else
                {
                    messageBox.Description_Label1.Text = Prompt;
                }

                messageBox.Topmost = true;
                messageBox.ShowDialog();
            }
            catch (Exception)
            {
                // Same dispatcher fallback as in ShowQuestionBox.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    System.Windows.Forms.MessageBox.Show(Prompt);
                }));
            }
        }

        /// <summary>
        /// Lets the user pick a file and returns its lines without line endings; an empty file
        /// gives an empty list. Returns null if the dialog is cancelled or anything fails; in the
        /// failure case it first shows excepMsg.
        /// </summary>
        public static List<string> OpenFile(String excepMsg, bool isImportLocal = false)
        {
            try
            {
                System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
                if (isImportLocal)
                {
                    // Local imports are limited to CSV files. Otherwise no filter is set and any
                    // file can be chosen.
                    dialog.Filter = "허용파일 (*csv)|*.csv";
                }

                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    var encType = Encoding.UTF8;
                    if (isImportLocal)
                    {
                        // CSV imports are decoded with the system default encoding, other files as
                        // UTF-8.
                        encType = Encoding.Default;
                    }

                    FileStream fs = new FileStream(dialog.FileName, FileMode.Open, FileAccess.Read);
                    StreamReader sr = new StreamReader(fs, encType);
                    string file = "";
                    List<String> lineList = new List<String>();

                    // ReadLine returns null at end of file; that null ends the loop and is never
                    // added to the list.
                    while (file != null)
                    {
                        file = sr.ReadLine();
                        if (file != null)
                            lineList.Add(file);
                    }

                    sr.Close();

                    return lineList;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                // The error notice is shown through the dispatcher, on the UI thread.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    ShowMessageBox("", excepMsg);
                }));

                return null;
            }

        }

    }
}
