/*
 * Backs the payment page: the user picks a period and a payment method, and the page computes the
 * displayed price and starts either a card payment dialog or a bank-deposit request. Pay holds "1"
 * for deposit and "0" for card, set by the two method commands. MonthChangeCommand recomputes
 * Price from Period, and PayCommand calls StartPay, which parses both back to numbers. Init is
 * meant to run before the page is shown, since it loads the bank details, the first-purchase state
 * and the base price from Module_Main.
 */
using SnsPro.Utils;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace SnsPro.ViewModels
{
    public class PaymentViewModel : ObservableObject, IPageViewModel
    {
        public string Name
        {
            get { return "PaymentViewModel"; }
        }

        public MainWindowViewModel mainWindowModel { get; set; } = null;

        public PaymentViewModel(MainWindowViewModel mainWindowModel)
        {
            this.mainWindowModel = mainWindowModel;
        }

        #region 명령 설정

        private ICommand _DepositCommand;

        public ICommand DepositCommand
        {
            get
            {
                if (_DepositCommand == null)
                {
                    // The method choice is kept as a string flag that StartPay tests: "1" here,
                    // "0" for the card command.
                    _DepositCommand = new RelayCommand(param => Pay = "1");
                }

                return _DepositCommand;
            }
        }

        private ICommand _CardCommand;

        public ICommand CardCommand
        {
            get
            {
                if (_CardCommand == null)
                {
                    _CardCommand = new RelayCommand(param => Pay = "0");
                }

                return _CardCommand;
            }
        }

        private ICommand _PayCommand;

        public ICommand PayCommand
        {
            get
            {
                if (_PayCommand == null)
                {
                    _PayCommand = new RelayCommand(param => StartPay());
                }

                return _PayCommand;
            }
        }

        private ICommand _MonthChangeCommand;

        public ICommand MonthChangeCommand
        {
            get
            {
                if (_MonthChangeCommand == null)
                {
                    _MonthChangeCommand = new RelayCommand(param =>
                    {
                        // Price is the month count times the product price divided by 1.1,
                        // formatted with thousands separators. For example, "3개월" with a product
                        // price of 11000 gives 3 * 11000 / 1.1 = 30000, shown as "30,000". Both
                        // strings must parse as integers or int.Parse throws.
                        Price = (int.Parse(Period.Replace("개월", String.Empty)) * int.Parse(Module_Main.Product_Price) / 1.1).ToString("#,###");
                    });
                }

                return _MonthChangeCommand;
            }
        }
        #endregion


        #region 변수

        /// <summary>
        /// Each entry is a month count followed by the "개월" suffix, which the price and payment
        /// code strip before parsing.
        /// </summary>
        private ObservableCollection<string> _PeriodList = new ObservableCollection<string>() { "1개월", "3개월", "6개월", "12개월" };
        public ObservableCollection<string> PeriodList
        {
            get { return _PeriodList; }
            set { _PeriodList = value; OnPropertyChanged("PeriodList"); }
        }

        private string _Pay = "1";
        public string Pay
        {
            get { return _Pay; }
            set { _Pay = value; RaisePropertyChanged("Pay"); }
        }

        private string _BuyName = "";

        public string BuyName
        {
            get { return _BuyName; }
            set { _BuyName = value; RaisePropertyChanged("BuyName"); }
        }

        private string _Period = "1개월";
        public string Period
        {
            get { return _Period; }
            set { _Period = value; RaisePropertyChanged("Period"); }
        }

        private string _Date = DateTime.Now.ToString("yyyy-MM-dd");
        public string Date
        {
            get { return _Date; }
            set { _Date = value; RaisePropertyChanged("Date"); }
        }

        private string _BankHolder = "";
        public string BankHolder
        {
            get { return _BankHolder; }
            set { _BankHolder = value; RaisePropertyChanged("BankHolder"); }
        }

        private string _BankInfo = "";
        public string BankInfo
        {
            get { return _BankInfo; }
            set { _BankInfo = value; RaisePropertyChanged("BankInfo"); }
        }

        private string _IsFirst = "";
        public string IsFirst
        {
            get { return _IsFirst; }
            set { _IsFirst = value; RaisePropertyChanged("IsFirst"); }
        }

        /// <summary>
        /// Starts as the raw product price string; Init and MonthChangeCommand replace it with the
        /// formatted price.
        /// </summary>
        private string _Price = Module_Main.Product_Price;
        public string Price
        {
            get { return _Price; }
            set { _Price = value; RaisePropertyChanged("Price"); }
        }
        #endregion

        /// <summary>
        /// Resets the form for a new visit. A first purchase sets Period to "-1", and Price becomes
        /// the product price divided by 1.1, so 11000 shows as "10,000".
        /// </summary>
        public void Init()
        {
            BankHolder = Module_Main.bankInformation.account_holder;
            BankInfo = Module_Main.bankInformation.bank_name + " " + Module_Main.bankInformation.account_number;
            BuyName = "";

            IsFirst = Module_Main.IsFirst == true ? "1" : "0";
            // "-1" has no suffix to strip, so later parsing yields -1 as the period.
            if (IsFirst == "1") Period = "-1";
            Pay = "1";
            Price = (int.Parse(Module_Main.Product_Price) / 1.1).ToString("#,###");
            
        }
        /// <summary>
        /// Card payment opens Win_ZeroPayView as a modal dialog owned by the main window. A first
        /// purchase opens it without arguments; otherwise it gets the month count and the price
        /// with its commas removed, so "30,000" becomes 30000.
        /// </summary>
        private void StartPay()
        {
            if (Pay == "0")
            {
                if (IsFirst == "1")
                {
                    var dlg = new Windows.Win_ZeroPayView();
                    dlg.Owner = Module_Main._mainWindow;
                    dlg.ShowDialog();
                }
                else
                {
                    var dlg = new Windows.Win_ZeroPayView(int.Parse(Period.Replace("개월", String.Empty)), int.Parse(Price.Replace(",", String.Empty)));
                    dlg.Owner = Module_Main._mainWindow;
                    dlg.ShowDialog();
                }
            }
            else
            {
                // Deposit needs a depositor name; only then is BankPay called with the same parsed
                // period and price.
                if (String.IsNullOrEmpty(BuyName))
                {
                    Module_Main.ShowMessageBox("", "입금자명을 입력해주세요.");
                }
                else
                Helper.ApiHelper.BankPay(int.Parse(Period.Replace("개월", String.Empty)), int.Parse(Price.Replace(",", String.Empty)));
            }
        }
    }
}
