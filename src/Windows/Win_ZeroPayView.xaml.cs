/*
 * Payment window that embeds a WinForms WebBrowser and opens a payment page by posting a form to
 * it. Each constructor first fetches the member's profile with GetMemberData, then builds a
 * url-encoded string of product, price, member fields and Base64-encoded callback addresses. It
 * sends that string as the POST body to a card or bank-transfer page. DocumentCompleted checks
 * each loaded page and shows a message when the success page appears. The browser and its host sit
 * in static fields, so each newly built window replaces what an earlier one stored.
 */
using SnsPro.Helper;
using SnsPro.WebBrowserControl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Web;

namespace SnsPro.Windows
{
    /// <summary>
    /// Win_ZeroPayView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Win_ZeroPayView : Window
    {
        //zerpay 단말기
        public static WindowsFormsHost Win;
        /// <summary>
        /// Static, so it is shared by all instances and read by web_Content_DocumentCompleted; it
        /// refers to the browser of the most recently constructed window.
        /// </summary>
        public static System.Windows.Forms.WebBrowser Web;
        /// <summary>
        /// Member fields filled by GetMemberData and written into the form as ID, CODE, NAME, EMAIL
        /// and TEL. A key missing from the reply sets its field to null, which string.Format writes
        /// as empty text.
        /// </summary>
        string Id = "";
        string Idx = "";
        string UserName = "";
        string Email = "";
        string HP = "";

        public Win_ZeroPayView()
        {
            InitializeComponent();

            InternetBrowser.SetBrowserEmulationVersion();
            // GetMemberData must run before the form is built, because the form reads the fields
            // it sets. It is outside the try, so a failed request or an unparsable reply escapes
            // the constructor.
            GetMemberData();
            Web = new System.Windows.Forms.WebBrowser();
            Web.ScriptErrorsSuppressed = true;
            Web.DocumentCompleted += web_Content_DocumentCompleted;
            WindowsFormsHost.Child = Web;
            Win = WindowsFormsHost;

            try
            {
                InternetBrowser.SetBrowserEmulationVersion();
                // Single-purchase card form: PRICE is Product_Price parsed as an integer with no
                // factor applied, and ZEROEXTEND1 carries Module_Main.hdd(). A non-numeric
                // Product_Price makes int.Parse throw, and the catch then skips navigation,
                // leaving the host blank.
                string _privateKey = string.Format("PRODUCTNAME=" + Module_Main.ProductName + "&PRICE=" + int.Parse(Module_Main.Product_Price) + "&ID={0}&CODE={1}&NAME={2}&EMAIL={3}&TEL={4}&ZEROEXTEND1={5}&returnUrl={6}&complate_script={7}&notiUrl={8}&CPID=YOUR_CPID&LITEIS=N&ZEROEXTEND2=" + ApiHelper.ClassName + "&CONNECTCODE=PC&siteUrl=" + ApiHelper.Host,
               Id, Idx, UserName,
               Email, HP
               , Module_Main.hdd(), Base64Encoding(ApiHelper.Method + ApiHelper.Host + "/payment2/com2.siso"),
               Base64Encoding("alert(\"프로그램 종료후 재실행해주시기 바랍니다.\"); window.close();")
               , Base64Encoding(ApiHelper.Method + ApiHelper.Host + "/payment2/noti.siso"));

                // The body is encoded as UTF-8 to match the charset in the Content-Type header
                // given to Navigate, and passing post data makes Navigate issue a POST.
                byte[] Postdata = Encoding.UTF8.GetBytes(_privateKey);

                Web.Navigate((ApiHelper.Method + ApiHelper.Host + "/payment2/card.new2.siso"), null, Postdata,
                    "Content-Type: application/x-www-form-urlencoded; charset=utf8");
            }
            catch
            {

            }
        }

        public Win_ZeroPayView(int Month, int Price)
        {
            InitializeComponent();

            InternetBrowser.SetBrowserEmulationVersion();
            GetMemberData();

            //zerpay 월결제용(월결제 생성)
            Web = new System.Windows.Forms.WebBrowser();
            Web.ScriptErrorsSuppressed = true;
            Web.DocumentCompleted += web_Content_DocumentCompleted;
            WindowsFormsHost.Child = Web;
            Win = WindowsFormsHost;
            try
            {
                InternetBrowser.SetBrowserEmulationVersion();
                // Monthly card form: PRICE is Price times 1.1, so a Price of 1000 is sent as 1100.
                // ZEROEXTEND1 is ApiHelper.PayCode, notiUrl points at noti.month.siso, and Pay_key
                // and Month are added as key and _MONTHCNT.
                string _privateKey = string.Format("PRODUCTNAME=" + Module_Main.ProductName + "&PRICE=" + Price * 1.1 + "&ID={0}&CODE={1}&NAME={2}&EMAIL={3}&TEL={4}&ZEROEXTEND1={5}&returnUrl={6}&complate_script={7}&notiUrl={8}&_MONTHCNT={9}&CPID=YOUR_CPID&key=" + Module_Main.Pay_key + "&LITEIS=N&ZEROEXTEND2=" + ApiHelper.ClassName + "&CONNECTCODE=PC&siteUrl=" + ApiHelper.Host,
               Id, Idx, UserName,
               Email, HP
               , ApiHelper.PayCode, Base64Encoding(ApiHelper.Method + ApiHelper.Host + "/payment2/com2.siso"),
               Base64Encoding("alert(\"프로그램 종료후 재실행해주시기 바랍니다.\"); window.close();")
               , Base64Encoding(ApiHelper.Method + ApiHelper.Host + "/payment2/noti.month.siso"),
               Month);

                byte[] Postdata = Encoding.UTF8.GetBytes(_privateKey);

                Web.Navigate(ApiHelper.Method + ApiHelper.Host + "/payment2/card.new2.siso", null, Postdata,
                    "Content-Type: application/x-www-form-urlencoded; charset=utf8");


            }
            catch
            {

            }
        }

        public Win_ZeroPayView(int Price)
        {
            InitializeComponent();

            InternetBrowser.SetBrowserEmulationVersion();
            GetMemberData();

            Web = new System.Windows.Forms.WebBrowser();
            Web.ScriptErrorsSuppressed = true;
            Web.DocumentCompleted += web_Content_DocumentCompleted;
            WindowsFormsHost.Child = Web;
            Win = WindowsFormsHost;

            try
            {
                InternetBrowser.SetBrowserEmulationVersion();
                // Card form keyed to the member: PRICE uses the same 1.1 factor, ZEROEXTEND1 is
                // the member code, notiUrl points at noti.mac.siso, and no month count or key is
                // sent.
                string _privateKey = string.Format("PRODUCTNAME=" + Module_Main.ProductName + "&PRICE=" + Price * 1.1 + "&ID={0}&CODE={1}&NAME={2}&EMAIL={3}&TEL={4}&ZEROEXTEND1={5}&returnUrl={6}&complate_script={7}&notiUrl={8}&CPID=YOUR_CPID&LITEIS=N&ZEROEXTEND2=" + ApiHelper.ClassName + "&CONNECTCODE=PC&siteUrl=" + ApiHelper.Host,
               Id, Idx, UserName,
               Email, HP
               , Module_Main.MyInfo.MEMCODE, Base64Encoding(ApiHelper.Method + ApiHelper.Host + "/payment2/com2.siso"),
               Base64Encoding("alert(\"프로그램 종료후 재실행해주시기 바랍니다.\"); window.close();")
               , Base64Encoding(ApiHelper.Method + ApiHelper.Host + "/payment2/noti.mac.siso" ?? "")
                    );

                byte[] Postdata = Encoding.UTF8.GetBytes(_privateKey);

                Web.Navigate(ApiHelper.Method + ApiHelper.Host + "/payment2/card.new2.siso", null, Postdata,
                    "Content-Type: application/x-www-form-urlencoded; charset=utf8");
            }
            catch
            {

            }
        }

        //무통장
        public Win_ZeroPayView(int Price, bool IsBank,int Month)
        {
            InitializeComponent();

            InternetBrowser.SetBrowserEmulationVersion();
            GetMemberData();

            Web = new System.Windows.Forms.WebBrowser();
            Web.ScriptErrorsSuppressed = true;
            Web.DocumentCompleted += web_Content_DocumentCompleted;
            WindowsFormsHost.Child = Web;
            Win = WindowsFormsHost;

            try
            {
                InternetBrowser.SetBrowserEmulationVersion();
                // Bank-transfer form: it uses the same 1.1 price factor, but returnUrl and notiUrl
                // point at account pages and the POST goes to account.new2.siso instead of the
                // card page. Month is sent as _MONTHCNT along with Pay_key.
                string _privateKey = string.Format("PRODUCTNAME=" + Module_Main.ProductName + "&PRICE=" + Price * 1.1 + "&ID={0}&CODE={1}&NAME={2}&EMAIL={3}&TEL={4}&ZEROEXTEND1={5}&returnUrl={6}&complate_script={7}&notiUrl={8}&CPID=YOUR_CPID&LITEIS=N&ZEROEXTEND2=" + ApiHelper.ClassName + "&CONNECTCODE=PC&siteUrl=" + ApiHelper.Host + "&key=" + Module_Main.Pay_key + "&_MONTHCNT={9}",
               Id, Idx, UserName,
               Email, HP
               , ApiHelper.PayCode, Base64Encoding(ApiHelper.Method + ApiHelper.Host + "/payment2/account.productcom.siso"),
               Base64Encoding("alert(\"프로그램 종료후 재실행해주시기 바랍니다.\"); window.close();")
               , Base64Encoding(ApiHelper.Method + ApiHelper.Host + "/payment2/account.month.siso")
                    , Month.ToString());

                byte[] Postdata = Encoding.UTF8.GetBytes(_privateKey);

                Web.Navigate(ApiHelper.Method + ApiHelper.Host + "/payment2/account.new2.siso", null, Postdata,
                    "Content-Type: application/x-www-form-urlencoded; charset=utf8");
            }
            catch
            {

            }
        }

        void GetMemberData()
        {
            

                // Makes a synchronous POST to the API controller requesting getMemberInfo for the
                // current member code, then copies the reply's m_ fields into the member fields.
                // JObject.Parse throws if the reply is not a JSON object.
                var Uri = ApiHelper.Method + ApiHelper.Host + ApiHelper.ControllerPath;
                Dictionary<string, string> Payload = new Dictionary<string, string>
                {
                    {"dbControl", "getMemberInfo"},
                    {"siteUrl", ApiHelper.Host},
                    {"CONNECTCODE",  "PC"}, {"CLASS", ApiHelper.ClassName},
                    {"_APP_MEM_IDX", Module_Main.MyInfo.MEMCODE}
                };

                string JSON = WebController.POST(Payload, Uri, null,null, Encoding.UTF8);
                var parsedData = Newtonsoft.Json.Linq.JObject.Parse(JSON);

                Id = (string)parsedData["m_id"];
                Idx = (string)parsedData["m_idx"];
                UserName = (string)parsedData["m_name"];
                Email = (string)parsedData["m_email"];
                HP = (string)parsedData["m_hp"];

            
        }
        private static readonly Guid SID_SWebBrowserApp = new Guid("0002DF05-0000-0000-C000-000000000046");
        /// <summary>
        /// COM interop declaration of an IServiceProvider-shaped interface: QueryService takes a
        /// service id and an interface id and returns the resulting object as IUnknown.
        /// </summary>
        [ComImport, Guid("6d5140c1-7436-11ce-8034-00aa006009fa")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IServiceProvider
        {
            [return: MarshalAs(UnmanagedType.IUnknown)]
            object QueryService(ref Guid guidService, ref Guid riid);
        }
        private void web_Content_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Reads the top-level Web.Url rather than e.Url, so the check is made against the page
            // the browser is showing even when the event comes from a frame inside it.
            string url = Web.Url.ToString();

            // 결제 완료 팝업
            if (url.Contains("payment/mobile.success.siso"))
            {
                Module_Main.ShowMessageBox("", "결제가 완료되었습니다.");
            }         
        }

        /// <summary>
        /// Converts the text to bytes with the given encoding, or UTF-8 when none is passed, and
        /// returns standard Base64. For example, "ab" becomes bytes 0x61 0x62 and then "YWI="; an
        /// empty string gives an empty string.
        /// </summary>
        public string Base64Encoding(string EncodingText, Encoding oEncoding = null)
        {
            if (oEncoding == null)
                oEncoding = System.Text.Encoding.UTF8;
            byte[] data = oEncoding.GetBytes(EncodingText); // string -> Byte[] 변경(Encodeing)
            string decText = Convert.ToBase64String(data);

            return decText;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Only closes the window; the static Web and Win fields keep their references.
            Close();
        }
    }
}
