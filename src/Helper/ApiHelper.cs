/*
 * Client calls for a remote account and licensing service. Each method builds a form dictionary
 * around a dbControl command, posts it through WebController.POST to an address made from Method,
 * Host and a path, and parses the JSON reply with Newtonsoft. The reply's "result" field then
 * becomes a return value, a message box, or writes into Module_Main. State is shared through
 * Module_Main and the static fields here: LoginCHK stores MyInfo, which ExpireCheck, PayCheck and
 * BankPay later read for MEMCODE, and GetPayInfo fills Pay_key and Product_Price. Most UI work is
 * marshalled through the main window's Dispatcher.Invoke so it reaches the window from whichever
 * thread calls. PayCheck never returns while polling succeeds, so it blocks the thread that runs
 * it.
 */
using CefSharp;
using Newtonsoft.Json.Linq;
using SnsPro.Models;
using SnsPro.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Web;
using System.Windows.Threading;

namespace SnsPro.Helper
{
    /// <summary>
    /// All members are static, so every caller shares the same connection settings and the
    /// UpdatePath and PayCode values written here.
    /// </summary>
    public class ApiHelper
    {
        #region 서버 접속 변수

        /// <summary>
        /// Request addresses are built as Method + Host + a path, joined with no separators added,
        /// so Host must carry no scheme and no trailing slash.
        /// </summary>
        public static string Method = "https://";

        /// <summary>
        /// Also sent as the siteUrl form value in several requests, so changing it changes both the
        /// target address and what the server is told.
        /// </summary>
        public static string Host = "api.example";

        #region 0207 수정 및 수정된 부분

        /// <summary>
        /// Default endpoint for most commands; the ID and e-mail checks use /lib/db.confirm.siso/
        /// and the Bank branch of GetPayInfo uses /lib/get.data.siso instead.
        /// </summary>
        public static readonly string ControllerPath = "/lib/control.siso/";

        /// <summary>
        /// Sent as CLASS in most requests and also as _PCODE in BankPay and CheckUpdate.
        /// </summary>
        public static string ClassName = "SNSPro";

        /// <summary>
        /// Written by CheckUpdate from the reply's updateFile field; stays empty until a
        /// CheckUpdate reply parses.
        /// </summary>
        public static string UpdatePath = "";

        /// <summary>
        /// Written only by PayCheck when the server answers MONTHUSEPAY.
        /// </summary>
        public static string PayCode = "";

        #endregion

        #endregion

        #region 0123 무통장 결제정보 조회
        /// <summary>
        /// Asks the server to start a bank-transfer purchase for the logged-in member. On a Y reply
        /// it loads the payment key and opens the payment window as a modal dialog. Returns true
        /// whenever a non-empty reply parses, whether accepted or refused, and false for an empty
        /// reply or an exception. Month and Price go only to the window, not to the request.
        /// </summary>
        public static bool BankPay(int Month, int Price)
        {
            Dictionary<string, string> arrList = new Dictionary<string, string>();
            arrList.Add("dbControl", "setPurchageBankSMSSendPC");
            arrList.Add("_PCODE", ClassName);
            arrList.Add("siteUrl", Host);
            arrList.Add("CONNECTCODE", "PC");
            arrList.Add("CLASS", ClassName);

            arrList.Add("_LITEIS", "Y");

            // Module_Main.MyInfo must already be set by LoginCHK; these lines and the POST sit
            // outside the try, so a null MyInfo or a throwing request reaches the caller instead
            // of returning false.
            arrList.Add("MEMCODE", Module_Main.MyInfo.MEMCODE);
            arrList.Add("HARDWARE_NO", Module_Main.hdd());
            string res = WebController.POST(arrList, Method + Host + ControllerPath);

            try
            {
                if (!string.IsNullOrEmpty(res))
                {
                    JObject JOBJ_RET = JObject.Parse(res);
                    // A reply without a result field throws here and ends in the catch, returning
                    // false.
                    if (JOBJ_RET["result"].ToString().Equals("Y"))
                    {
                        // Refreshes Module_Main.Pay_key with the Bank key before the window opens;
                        // if this lookup fails it only shows a message, and the window still
                        // opens.
                        GetPayInfo("Bank", Module_Main.environmentInfo.LoginID, Module_Main.environmentInfo.LoginPassword);
                        // The true argument selects the bank-transfer form of the window; the call
                        // in UserLogin passes only the price.
                        Win_ZeroPayView win_Zero = new Win_ZeroPayView(Price, true, Month);
                        win_Zero.Owner = Module_Main._mainWindow;
                        win_Zero.ShowDialog();
                        return true;
                    }
                    else
                    {
                        // A refusal still returns true, so the caller learns of it only through
                        // this message.
                        Module_Main.ShowMessageBox("", JOBJ_RET["message"].ToString());
                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }

            return false;
        }
        #endregion

        #region 프로그램 업데이트 체크

        /// <summary>
        /// Returns true only when the server's ver_lite equals Ver with any "Ver." removed; for
        /// example, Ver "Ver.1.0.3" matches ver_lite "1.0.3". False covers both an outdated client
        /// and a failed request, so the return value alone cannot tell them apart.
        /// </summary>
        public static bool CheckUpdate(string Ver)
        {
            Dictionary<string, string> arrList = new Dictionary<string, string>();
            arrList.Add("dbControl", "getStartNewCheck");
            arrList.Add("_PCODE", ClassName);
            arrList.Add("siteUrl", Host);
            arrList.Add("CONNECTCODE", "PC");
            arrList.Add("CLASS", ClassName);

            string res = WebController.POST(arrList, Method + Host + ControllerPath);

            try
            {
                if (!string.IsNullOrEmpty(res))
                {
                    JObject JOBJ_RET = JObject.Parse(res);

                    string CurrentVer = JOBJ_RET["ver_lite"].ToString();
                    // Stored before the comparison, so UpdatePath is refreshed even when the
                    // versions match.
                    UpdatePath = JOBJ_RET["updateFile"].ToString();
                    // Plain string equality: any textual difference, such as "1.0.3" against
                    // "1.0.03", counts as a mismatch.
                    return CurrentVer == Ver.Replace("Ver.", string.Empty);
                }
            }
            catch { return false; }

            return false;
        }
        #endregion

        #region  이용약관
        /// <summary>
        /// Fetches the terms of use and returns the whole parsed reply, or null for an empty reply
        /// or any exception.
        /// </summary>
        public static JObject GETTerm()
        {
            RepData res = new RepData()
            {
                resultData = false
            };

            try
            {
                Dictionary<string, string> arrList = new Dictionary<string, string>();
                arrList.Add("dbControl", "getTerm");
                arrList.Add("CLASS", ClassName);

                string json = WebController.POST(arrList, Method + Host + ControllerPath);

                if (string.IsNullOrEmpty(json))
                {
                    res.IsExcept = true;
                    return null;
                }

                JObject JOBJ_RET = JObject.Parse(json);

                return JOBJ_RET;
            }
            catch (ThreadAbortException)
            {
                // On .NET Framework a caught ThreadAbortException is raised again when the catch
                // block ends unless Thread.ResetAbort is called, so the flag is set but the abort
                // still propagates.
                res.Abort = true; return null;
            }
            catch (Exception)
            {
                res.IsExcept = true; return null;
            }

        }
        #endregion

        #region 아이디 중복확인
        /// <summary>
        /// Asks the confirm endpoint whether UserID can be used. resultData is true only on a Y
        /// reply. Any other reply also sets IsExcept, the same flag set for an empty reply or an
        /// exception, so IsExcept alone does not separate a taken ID from a failed request. The
        /// server message is shown for both kinds of reply.
        /// </summary>
        public static RepData CheckedID(string UserID)
        {
            RepData res = new RepData()
            {
                resultData = false
            };

            try
            {
                Dictionary<string, string> arrList = new Dictionary<string, string>();
                arrList.Add("dbControl", "duplicationMemberIDCK");
                // Values are URL-encoded before they are placed in the dictionary.
                arrList.Add("m_id", HttpUtility.UrlEncode(UserID));
                arrList.Add("CLASS", ClassName);

                string json = WebController.POST(arrList, Method + Host + "/lib/db.confirm.siso/");

                if (string.IsNullOrEmpty(json))
                {
                    res.IsExcept = true;
                    return res;
                }

                JObject JOBJ_RET = JObject.Parse(json);

                if (JOBJ_RET["result"].ToString().Equals("Y"))
                {
                    // Dispatcher.Invoke runs the message box on the main window's thread and
                    // blocks this call until that delegate returns.
                    Module_Main._mainWindow.Dispatcher.Invoke(new Action(() =>
                    {
                        Module_Main.ShowMessageBox("", JOBJ_RET["message"].ToString());
                    }));

                    res.resultData = true;
                    return res;
                }
                else
                {
                    Module_Main._mainWindow.Dispatcher.Invoke(new Action(() =>
                    {
                        Module_Main.ShowMessageBox("", JOBJ_RET["message"].ToString());
                    }));

                    res.IsExcept = true;
                    return res;
                }
            }
            catch (ThreadAbortException)
            {
                res.Abort = true; return res;
            }
            catch (Exception)
            {
                res.IsExcept = true; return res;
            }
        }
        #endregion

        #region 이메일 중복확인
        /// <summary>
        /// Same flow as CheckedID, sending m_email with the memberEMAILConfirm command.
        /// </summary>
        public static RepData CheckedEmail(string UserEmail)
        {
            RepData res = new RepData()
            {
                resultData = false
            };

            try
            {
                Dictionary<string, string> arrList = new Dictionary<string, string>();
                arrList.Add("dbControl", "memberEMAILConfirm");
                arrList.Add("m_email", HttpUtility.UrlEncode(UserEmail));
                arrList.Add("CLASS", ClassName);


                string json = WebController.POST(arrList, Method + Host + "/lib/db.confirm.siso/");

                if (string.IsNullOrEmpty(json))
                {
                    res.IsExcept = true;
                    return res;
                }

                JObject JOBJ_RET = JObject.Parse(json);

                if (JOBJ_RET["result"].ToString().Equals("Y"))
                {
                    Module_Main._mainWindow.Dispatcher.Invoke(new Action(() =>
                    {
                        Module_Main.ShowMessageBox("", JOBJ_RET["message"].ToString());
                    }));

                    res.resultData = true;
                    return res;
                }
                else
                {
                    Module_Main._mainWindow.Dispatcher.Invoke(new Action(() =>
                    {
                        Module_Main.ShowMessageBox("", JOBJ_RET["message"].ToString());
                    }));

                    res.IsExcept = true;
                    return res;
                }
            }
            catch (ThreadAbortException)
            {
                res.Abort = true; return res;
            }
            catch (Exception)
            {
                res.IsExcept = true; return res;
            }
        }
        #endregion

        #region 전화번호 인증
        /// <summary>
        /// Requests a one-time code for the phone number and returns the reply's NUM field on a Y
        /// reply. Returns null for a refusal, an empty reply or any exception. The server message
        /// is shown for both Y and non-Y replies.
        /// </summary>
        public static string CertPhone(string Num)
        {
            RepData res = new RepData()
            {
                resultData = false
            };

            try
            {
                Dictionary<string, string> arrList = new Dictionary<string, string>();
                arrList.Add("dbControl", "setCustomerMemberOTPPC");
                arrList.Add("FROMTEL", HttpUtility.UrlEncode(Num));
                arrList.Add("CLASS", ClassName);

                string json = WebController.POST(arrList, Method + Host + ControllerPath);

                if (string.IsNullOrEmpty(json))
                {
                    res.IsExcept = true;
                    return null;
                }

                JObject JOBJ_RET = JObject.Parse(json);

                if (JOBJ_RET["result"].ToString().Equals("Y"))
                {
                    Module_Main._mainWindow.Dispatcher.Invoke(new Action(() =>
                    {
                        Module_Main.ShowMessageBox("", JOBJ_RET["message"].ToString());
                    }));

                    res.resultData = true;
                    // A Y reply without NUM throws here and is caught, returning null after the
                    // message has already been shown.
                    return JOBJ_RET["NUM"].ToString();
                }
                else
                {
                    Module_Main._mainWindow.Dispatcher.Invoke(new Action(() =>
                    {
                        Module_Main.ShowMessageBox("", JOBJ_RET["message"].ToString());
                    }));

                    res.IsExcept = true;
                    return null;
                }
            }
            catch (ThreadAbortException)
            {
                res.Abort = true; return null;
            }
            catch (Exception)
            {
                res.IsExcept = true; return null;
            }
        }
        #endregion

        #region 아이디 찾기
        /// <summary>
        /// Looks up the account ID by name and the second argument, showing the found ID in a
        /// message; returns true only for a Y reply.
        /// </summary>
        public static bool FindID(string userName, string userEmail)
        {
            RepData res = new RepData()
            {
                resultData = false
            };

            try
            {
                Dictionary<string, string> arrList = new Dictionary<string, string>();
                arrList.Add("dbControl", "getMemberIDFind");
                // The userEmail argument is sent under the m_hp key.
                arrList.Add("m_hp", HttpUtility.UrlEncode(userEmail));
                arrList.Add("m_name", HttpUtility.UrlEncode(userName));
                arrList.Add("CLASS", ClassName);


                string json = WebController.POST(arrList, Method + Host + ControllerPath);

                if (string.IsNullOrEmpty(json))
                {
                    res.IsExcept = true;
                    return false;
                }

                JObject JOBJ_RET = JObject.Parse(json);

                if (JOBJ_RET["result"].ToString().Equals("Y"))
                {
                    Module_Main._mainWindow.Dispatcher.Invoke(new Action(() =>
                    {
                        // The ID comes from the reply's userid field; this message is built
                        // locally instead of using the reply's message.
                        Module_Main.ShowMessageBox("", "고객님의 아이디는  " + JOBJ_RET["userid"].ToString() + " 입니다.");
                    }));

                    res.resultData = true;
                    return true;
                }
                else
                {
                    Module_Main._mainWindow.Dispatcher.Invoke(new Action(() =>
                    {
                        Module_Main.ShowMessageBox("", JOBJ_RET["message"].ToString());
                    }));

                    res.IsExcept = true;
                    return false;
                }
            }
            catch (ThreadAbortException)
            {
                res.Abort = true; return false;
            }
            catch (Exception)
            {
                res.IsExcept = true; return false;
            }
        }
        #endregion

        #region 비밀번호 찾기
        /// <summary>
        /// Sends the name, e-mail and phone for a password lookup; returns true only for a Y reply
        /// and shows the server message either way.
        /// </summary>
        public static bool FindPW(string userName, string userEmail, string userHP)
        {
            RepData res = new RepData()
            {
                resultData = false
            };

            try
            {
                Dictionary<string, string> arrList = new Dictionary<string, string>();
                arrList.Add("dbControl", "getFindMemberPW");
                arrList.Add("m_hp", HttpUtility.UrlEncode(userHP));
                arrList.Add("m_name", HttpUtility.UrlEncode(userName));
                arrList.Add("m_email", HttpUtility.UrlEncode(userEmail));
                arrList.Add("CLASS", ClassName);


                string json = WebController.POST(arrList, Method + Host + ControllerPath);

                if (string.IsNullOrEmpty(json))
                {
                    res.IsExcept = true;
                    return false;
                }

                JObject JOBJ_RET = JObject.Parse(json);

                if (JOBJ_RET["result"].ToString().Equals("Y"))
                {
                    Module_Main._mainWindow.Dispatcher.Invoke(new Action(() =>
                    {
                        Module_Main.ShowMessageBox("", JOBJ_RET["message"].ToString());
                    }));

                    res.resultData = true;
                    return true;
                }
                else
                {
                    Module_Main._mainWindow.Dispatcher.Invoke(new Action(() =>
                    {
                        Module_Main.ShowMessageBox("", JOBJ_RET["message"].ToString());
                    }));

                    res.IsExcept = true;
                    return false;
                }
            }
            catch (ThreadAbortException)
            {
                res.Abort = true; return false;
            }
            catch (Exception)
            {
                res.IsExcept = true; return false;
            }
        }
        #endregion

        #region 회원가입 완료 확인
        /// <summary>
        /// Registers a new member with the given fields plus fixed partner values, the lite flag Y
        /// and this machine's hardware number. Returns true only for a Y reply and shows the server
        /// message for both replies.
        /// </summary>
        public static bool ConfirmJoin(string ID, string PW, string CHKPWD, string Name, string PhoneNum, string Email)
        {
            RepData res = new RepData()
            {
                resultData = false
            };

            try
            {
                string hpNum01 = string.Empty;
                string hpNum02 = string.Empty;
                string hpNum03 = string.Empty;
                // Splits the number into a three-character prefix and the rest: 11 characters
                // "12345678901" give "123" and "45678901"; 10 characters give "123" and "4567890".
                // Any other length leaves both parts empty and they are sent that way. A null
                // PhoneNum throws here, and the method returns false.
                if (PhoneNum.Length == 11)
                {
                    hpNum01 = PhoneNum.Substring(0, 3);
                    hpNum02 = PhoneNum.Substring(3, 8);
                }
                if (PhoneNum.Length == 10)
                {
                    hpNum01 = PhoneNum.Substring(0, 3);
                    hpNum02 = PhoneNum.Substring(3, 7);
                }

                Dictionary<string, string> arrList = new Dictionary<string, string>();
                arrList.Add("dbControl", "setMemberUserRegi");
                arrList.Add("m_id", HttpUtility.UrlEncode(ID));
                arrList.Add("m_pass", HttpUtility.UrlEncode(PW));
                arrList.Add("m_pass_confirm", HttpUtility.UrlEncode(CHKPWD));
                arrList.Add("m_name", HttpUtility.UrlEncode(Name));
                arrList.Add("m_hp1", HttpUtility.UrlEncode(hpNum01));
                arrList.Add("m_hp2", HttpUtility.UrlEncode(hpNum02));
                arrList.Add("m_email", HttpUtility.UrlEncode(Email));

                // Fixed partner identifiers sent with every registration.
                arrList.Add("partnerIDX", "2");
                arrList.Add("partnerID", "telritra");
                arrList.Add("m_lite_is", "Y");
                // Ties the new account to this machine's hardware number from Module_Main.hdd().
                arrList.Add("m_hardware_no", Module_Main.hdd());
                arrList.Add("CONNECTCODE", "PC");
                arrList.Add("CLASS", ClassName);

                string json = WebController.POST(arrList, Method + Host + ControllerPath);

                if (string.IsNullOrEmpty(json))
                {
                    res.IsExcept = true;
                    return false;
                }

                JObject JOBJ_RET = JObject.Parse(json);

                if (JOBJ_RET["result"].ToString().Equals("Y"))
                {
                    Module_Main._mainWindow.Dispatcher.Invoke(new Action(() =>
                    {
                        Module_Main.ShowMessageBox("", JOBJ_RET["message"].ToString());
                    }));

                    res.resultData = true;
                    return true;
                }
                else
                {
                    Module_Main._mainWindow.Dispatcher.Invoke(new Action(() =>
                    {
                        Module_Main.ShowMessageBox("", JOBJ_RET["message"].ToString());
                    }));

                    res.IsExcept = true;
                    return false;
                }
            }
            catch (ThreadAbortException)
            {
                res.Abort = true; return false;
            }
            catch (Exception)
            {
                res.IsExcept = true; return false;
            }
        }
        #endregion

        #region 유저 로그인
        /// <summary>
        /// Logs in and, on a Y reply, sets Module_Main's first-use flag, subscription dates and
        /// IsPay, then loads the matching payment settings. A MACPAY reply asks whether to pay for
        /// a licence on this PC and returns false whatever is chosen. Any other reply shows the
        /// server message and returns false.
        /// </summary>
        public static bool UserLogin(string userId, string userPwd)
        {
            RepData res = new RepData()
            {
                resultData = false
            };

            try
            {
                Dictionary<string, string> arrList = new Dictionary<string, string>();
                arrList.Add("m_id", HttpUtility.UrlEncode(userId));
                arrList.Add("m_pass", HttpUtility.UrlEncode(userPwd));
                arrList.Add("dbControl", "setMemberPCUserLoginCk");
                arrList.Add("HARDWARE_NO", Module_Main.hdd());

                // Sends m_lite_is as N, unlike PayCheck and ExpireCheck, which send Y.
                arrList.Add("m_lite_is", "N");

                arrList.Add("CONNECTCODE", "PC");
                arrList.Add("CLASS", ClassName);

                string json = WebController.POST(arrList, Method + Host + ControllerPath);

                if (string.IsNullOrEmpty(json))
                {
                    res.IsExcept = true;
                    return false;
                }

                JObject JOBJ_RET = JObject.Parse(json);

                if (JOBJ_RET["result"].ToString().Equals("Y"))
                {
                    // Either branch runs only when start_datetime exists: the else pairs with the
                    // inner if. A reply without that field therefore leaves IsFirst, the dates and
                    // IsPay untouched and skips GetPayInfo, yet login still returns true.
                    if (JOBJ_RET["start_datetime"] != null)
                        if (!string.IsNullOrEmpty(JOBJ_RET["start_datetime"].ToString().Trim()))
                        {
                            Module_Main.IsFirst = false;
                            Module_Main.StartDateTime = JOBJ_RET["start_datetime"].ToString().Trim();
                            Module_Main.EndDateTime = JOBJ_RET["expire_datetime"].ToString().Trim();

                            // IsPay is true while now is on or before the expiry; with an expiry
                            // one second ahead, Compare returns -1 and IsPay becomes true. An
                            // expiry that DateTime.Parse cannot read throws, and the login returns
                            // false.
                            if (DateTime.Compare(DateTime.Now, DateTime.Parse(Module_Main.EndDateTime)) <= 0)
                                Module_Main.IsPay = true;
                            else
                                Module_Main.IsPay = false;

                            // Month settings are loaded for a member whose subscription has a
                            // start date.
                            GetPayInfo("Month", userId, userPwd);
                        }
                        else
                        {
                            // A blank start means no subscription has begun, so the First settings
                            // are loaded instead.
                            Module_Main.IsFirst = true;
                            Module_Main.StartDateTime = "";
                            Module_Main.EndDateTime = "";

                            GetPayInfo("First", userId, userPwd);
                        }

                    res.resultData = true;
                    return true;
                }
                else if (JOBJ_RET["result"].ToString().Equals("MACPAY"))
                {
                    Module_Main._mainWindow.Dispatcher.Invoke(new Action(() =>
                    {
                        // Module_Main.IsYesNo is read right after the question box, so the yes
                        // branch depends on that flag holding the user's answer by then.
                        Module_Main.ShowQuestionBox("", "1PC = 1라이센스 입니다.라이센스결제를 진행하여 주세요.무통장입금을 원하실경우 [취소]버튼을 누른후 우측상단[상담하기]를 이용해주세요.\n카드결제를 원하실 경우 [확인]버튼을 눌러주세요.");
                        if (Module_Main.IsYesNo)
                        {
                            // LoginCHK runs first so Module_Main.MyInfo is set, then GetPayInfo
                            // MacPay fills Product_Price. The price is parsed with commas removed,
                            // so "33,000" becomes 33000. A value int.Parse cannot read throws
                            // inside Invoke, which passes it on to the outer catch.
                            LoginCHK(userId, userPwd);
                            GetPayInfo("MacPay", userId, userPwd);
                            Win_ZeroPayView win_Zero = new Win_ZeroPayView(int.Parse(Module_Main.Product_Price.Replace(",", string.Empty)));
                            win_Zero.Owner = Module_Main._mainWindow;
                            win_Zero.ShowDialog();
                        }
                    }));
                    // Returns false even after the payment window closes, so the caller treats
                    // MACPAY as a failed login.
                    return false;
                }
                else
                {
                    Module_Main._mainWindow.Dispatcher.Invoke(new Action(() =>
                    {
                        Module_Main.ShowMessageBox("", JOBJ_RET["message"].ToString());
                    }));

                    res.IsExcept = true;
                    return false;
                }
            }
            catch (ThreadAbortException)
            {
                res.Abort = true; return false;
            }
            catch (Exception)
            {
                res.IsExcept = true; return false;
            }
        }
        #endregion

        #region 로 그인 정보 체크.
        /// <summary>
        /// 로 그인 정보 체크.
        /// </summary>
        public static RepData LoginCHK(string userId, string userPwd)
        {
            // Verifies the credentials with setMemberUserLoginCk. On a Y reply it replaces
            // Module_Main.MyInfo with the member's start date, MEMCODE, UNIQCODE and period and
            // returns that object in resultData. Returns null, not the RepData, for an empty
            // reply, a refusal or any exception.
            RepData res = new RepData()
            {
                resultData = new MyInfo()
            };

            try
            {
                Dictionary<string, string> arrList = new Dictionary<string, string>();
                arrList.Add("m_id", HttpUtility.UrlEncode(userId));
                arrList.Add("m_pass", HttpUtility.UrlEncode(userPwd));
                arrList.Add("dbControl", "setMemberUserLoginCk");
                arrList.Add("HARDWARE_NO", Module_Main.hdd());

                arrList.Add("m_lite_is", "N");
                arrList.Add("CLASS", ClassName);
                arrList.Add("CONNECTCODE", "PC");

                string json = WebController.POST(arrList, Method + Host + ControllerPath);
                if (string.IsNullOrEmpty(json))
                {
                    res.IsExcept = true;
                    return null;
                }

                JObject JOBJ_RET = JObject.Parse(json);

                if (JOBJ_RET["result"].ToString().Equals("Y"))
                {
                    MyInfo MINFO = new MyInfo
                    {
                        start_datetime = JOBJ_RET["start_datetime"].ToString(),
                        MEMCODE = JOBJ_RET["MEMCODE"].ToString(),
                        UNIQCODE = JOBJ_RET["UNIQCODE"].ToString(),
                        period = JOBJ_RET["period"].ToString()
                    };
                    // Stored before ExpireCheck, which reads Module_Main.MyInfo.MEMCODE; calling
                    // it earlier would send the previous member's code or, with no MyInfo yet,
                    // fail and return null.
                    Module_Main.MyInfo = MINFO;

                    // ExpireCheck returns null on any failure, so EndDateTime can become null
                    // here. Only that case changes IsPay, which is then set false on the UI
                    // thread; a readable expiry leaves IsPay as it was.
                    Module_Main.MyInfo.expire_datetime = ExpireCheck();
                    Module_Main.EndDateTime = Module_Main.MyInfo.expire_datetime;

                    if (Module_Main.EndDateTime == null)
                    {
                        Module_Main._mainWindow.Dispatcher.Invoke(new Action(() =>
                        {
                            Module_Main.IsPay = false;
                        }));
                    }
                    // Returns the same object that is now Module_Main.MyInfo, with expire_datetime
                    // filled in.
                    res.resultData = MINFO;
                    return res;
                }
                else
                {
                    Module_Main._mainWindow.Dispatcher.Invoke(new Action(() =>
                    {
                        Module_Main.ShowMessageBox("", JOBJ_RET["message"].ToString());
                    }));

                    res.IsExcept = true;
                    return null;
                }
            }
            catch (ThreadAbortException)
            {
                res.Abort = true; return null;
            }
            catch (Exception)
            {
                res.IsExcept = true; return null;
            }
        }
        #endregion
        #region PayKey 정보 가져오기
        /// <summary>
        /// PayKey 정보 가져오기
        /// </summary>
        /// <returns></returns>
        public static bool GetPayInfo(string Type, string Id, string PW)
        {
            // Loads payment settings into Module_Main for one of four Type values. First, Month
            // and MacPay map to getSettingInfo, getSettingInfo2 and getSettingInfo3 on the
            // controller path, and Bank maps to getPaymentKeytMonth on /lib/get.data.siso. Replies
            // other than Bank must have result Y plus data.key and data.s_price, which become
            // Pay_key and Product_Price. Returns false and shows a restart message on a refusal or
            // any exception.
            try
            {
                string dbControl = String.Empty;
                string PCODE = String.Empty;
                string ControllerURI = Method + Host + ControllerPath; ;
                // An unknown Type leaves dbControl empty, and the request is still sent.
                if (Type == "First") dbControl = "getSettingInfo";
                if (Type == "Month") dbControl = "getSettingInfo2";
                if (Type == "MacPay") dbControl = "getSettingInfo3";
                if (Type == "Bank")
                {
                    dbControl = "getPaymentKeytMonth";
                    ControllerURI = Method + Host + "/lib/get.data.siso";
                }

                Dictionary<string, string> arrList = new Dictionary<string, string>()
                {
                    { "dbControl", dbControl},
                    { "m_lite_is", "N"},
                    { "CLASS", ClassName},
                    { "CONNECTCODE", "PC"},
                    { "siteUrl",Host},
                    { "HARDWARE_NO", Module_Main.hdd()},
                    {"m_id",  HttpUtility.UrlEncode(Id)},
                    {"m_pass",  HttpUtility.UrlEncode(PW)}
                };

                string res = WebController.POST(arrList, ControllerURI);

                // The Bank reply is stored whole as Pay_key without parsing. An empty Bank reply
                // skips this and goes to JObject.Parse, which throws and ends in the catch
                // message.
                if (!string.IsNullOrEmpty(res) && Type == "Bank")
                {
                    Module_Main.Pay_key = res;
                    return true;
                }

                JObject JOBJ_RET = JObject.Parse(res);
                // The cast to string gives null when result is missing, so .Equals then throws and
                // the catch shows the message.
                if (((string)JOBJ_RET["result"]).Equals("Y"))
                {
                    Module_Main.Pay_key = JOBJ_RET["data"]["key"].ToString();
                    Module_Main.Product_Price = JOBJ_RET["data"]["s_price"].ToString();
                    return true;
                }
                else
                {
                    Module_Main.ShowMessageBox("", "정보 불러오기에 실패하였습니다. 프로그램 종료 후 재실행부탁드립니다.");
                    return false;
                }
            }
            catch
            {
                Module_Main.ShowMessageBox("", "정보 불러오기에 실패하였습니다. 프로그램 종료 후 재실행부탁드립니다.");
                return false;
            }
        }
        #endregion
        #region 0207 무단배포 레이어 수정 공지사항 내용 변경
        #region 게시판 정보 가져오기
        /// <summary>
        /// 게시판 정보 가져오기
        /// </summary>
        public static RepData GetBoardItemDataList()
        {
            // Fetches board code 2 and turns each entry of data into a BoardItemData in the
            // ObservableCollection held in resultData. Titles have line breaks replaced by spaces,
            // and the registration date is reduced to yyyy-MM-dd. A non-Y reply returns the empty
            // collection with no flag set.
            RepData repData = new RepData
            {
                resultData = new ObservableCollection<BoardItemData>()
            };

            try
            {
                Dictionary<string, string> arrList = new Dictionary<string, string>()
                {
                    { "dbControl", "getBoardList"},
                    {"BCODE","2"}
                };
                string res = WebController.POST(arrList, Method + Host + ControllerPath);

                JObject JOBJ_RET = JObject.Parse(res);

                if (JOBJ_RET["result"].ToString().Equals("Y"))
                {
                    foreach (JToken JTOK_RET in JOBJ_RET["data"])
                    {
                        // An entry that fails to convert stops the loop and returns the entries
                        // added so far, with the exception text in Msg and IsExcept set.
                        try
                        {
                            BoardItemData data = new BoardItemData
                            {
                                b_idx = JTOK_RET["b_idx"].ToString(),
                                b_title = JTOK_RET["b_title"].ToString().Replace("\n", " "),
                                b_contents = JTOK_RET["b_contents"].ToString(),
                                b_regdate = DateTime.Parse(JTOK_RET["b_regdate"].ToString()).ToString("yyyy-MM-dd"),
                                b_hits = JTOK_RET["b_hits"].ToString()
                            };

                            (repData.resultData as ObservableCollection<BoardItemData>).Add(data);
                        }
                        catch (ThreadAbortException)
                        {
                            repData.Abort = true;
                            return repData;
                        }
                        catch (Exception ex)
                        {
                            repData.Msg = ex.ToString();
                            repData.IsExcept = true;
                            return repData;
                        }
                    }
                }

                return repData;
            }
            catch (ThreadAbortException)
            {
                repData.Abort = true;
                return repData;
            }
            catch (Exception ex)
            {
                // Failures outside the per-entry loop, such as an empty reply that cannot parse,
                // are logged through SaveExceptionMessage.
                Module_Main.SaveExceptionMessage(ex.ToString());
                repData.IsExcept = true;
                return repData;
            }
        }
        #endregion
        #endregion
        #region 결제 체크 쓰레드

        /// <summary>
        /// 결제 체크 쓰레드
        /// </summary>
        public static void PayCheck()
        {
            // Polls the member's payment status every 1,800,000 ms, which is 30 minutes. Y changes
            // nothing, MONTHUSEPAY stores PAYCODE in PayCode, and PAY clears Module_Main.IsPay and
            // calls PayExpired on the main window's view model. Module_Main.MyInfo must be set,
            // since MEMCODE is read every round.
            try
            {
                while (true)
                {
                    // The address and form are rebuilt each round, so changes to Host or MyInfo
                    // take effect on the next request.
                    string CONTROLPATH = Method + Host + ControllerPath;
                    Dictionary<string, string> arrList = new Dictionary<string, string>
                    {
                        { "dbControl", "memberPayCk"},
                        { "_APP_MEM_IDX", Module_Main.MyInfo.MEMCODE },
                        { "CLASS", ClassName},
                        { "CONNECTCODE", "PC"},
                        { "siteUrl",Host},
                        { "m_lite_is", "Y"}
                    };
                    string res = WebController.POST(arrList, CONTROLPATH);

                    // Any exception, such as an empty reply failing to parse or a missing result,
                    // leaves the loop through the catches below, and the method returns, ending
                    // the polling.
                    JObject JOBJ_RET = JObject.Parse(res);

                    if (((string)JOBJ_RET["result"]).Equals("Y")) { }
                    else if (((string)JOBJ_RET["result"]).Equals("MONTHUSEPAY"))
                    {
                        PayCode = (string)JOBJ_RET["PAYCODE"];
                    }
                    else if (((string)JOBJ_RET["result"]).Equals("PAY"))
                    {
                        Module_Main.IsPay = false;
                        // DispatcherService runs the call on the UI thread. The as-cast gives null
                        // if DataContext is another type, which throws and ends polling.
                        ViewModels.DispatcherService.Invoke(() => (Module_Main._mainWindow.DataContext as ViewModels.MainWindowViewModel).PayExpired());
                    }

                    // The first check runs at once, and the wait follows each request.
                    Thread.Sleep(1800000);
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception)
            {
            }
        }
        #endregion
        #region 만료체크
        /// <summary>
        /// 만료체크
        /// </summary>
        /// <returns></returns>
        public static string ExpireCheck()
        {
            // Asks for the member's monthly expiry and returns the expire_datetime_month field as
            // text. Returns null on any exception, including a null Module_Main.MyInfo, an empty
            // reply or a missing field. LoginCHK relies on that null to clear IsPay.
            try
            {
                string CONTROLPATH = Method + Host + ControllerPath;
                Dictionary<string, string> arrList = new Dictionary<string, string>
                {
                    { "dbControl", "getExpireDatetimeMonth"},
                    { "_APP_MEM_IDX", Module_Main.MyInfo.MEMCODE },
                    { "CLASS", ClassName},
                    { "CONNECTCODE", "PC"},
                    { "siteUrl",Host},
                    { "m_lite_is", "Y"}
                };

                string res = WebController.POST(arrList, CONTROLPATH);

                JObject JOBJ_RET = JObject.Parse(res);

                return JOBJ_RET["expire_datetime_month"].ToString();
            }
            catch (ThreadAbortException)
            {
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
        #region 계좌 정보 갸져오기
        /// <summary>
        /// 계좌 정보 갸져오기
        /// </summary>
        public static RepData GetBankInfo()
        {
            // Fetches the transfer account details; on a Y reply resultData is replaced with a
            // BankInformation holding the holder, number, bank name and the QR link from
            // di_kakao_url. A non-Y reply returns the blank BankInformation created here with no
            // flag set, so callers need to check its fields.
            RepData repData = new RepData { resultData = new BankInformation() };

            try
            {
                Dictionary<string, string> arrList = new Dictionary<string, string>()
                {
                    { "dbControl", "getBankInfo"},
                };
                string res = WebController.POST(arrList, Method + Host + ControllerPath);

                JObject JOBJ_RET = JObject.Parse(res);

                if (JOBJ_RET["result"].ToString().Equals("Y"))
                {
                    // A missing data field is reported through Msg and IsExcept here, while the
                    // outer catch sets only IsExcept.
                    try
                    {
                        BankInformation data = new BankInformation
                        {
                            account_holder = JOBJ_RET["data"]["account_holder"].ToString(),
                            account_number = JOBJ_RET["data"]["account_number"].ToString(),
                            bank_name = JOBJ_RET["data"]["bank_name"].ToString(),
                            qr = JOBJ_RET["data"]["di_kakao_url"].ToString()
                        };
                        repData.resultData = data;
                    }
                    catch (Exception ex)
                    {
                        repData.Msg = ex.ToString();
                        repData.IsExcept = true;
                        return repData;
                    }
                }

                return repData;
            }
            catch (ThreadAbortException)
            {
                repData.Abort = true;
                return repData;
            }
            catch (Exception)
            {
                repData.IsExcept = true;
                return repData;
            }
        }
        #endregion
    }
}
