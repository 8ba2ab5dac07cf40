using SnsPro.ViewModels;
using System.Windows.Controls;

namespace SnsPro.Views
{
    /// <summary>
    /// KakaoBackPostWorkView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class KakaoBackPostWorkView : UserControl
    {
        public KakaoBackPostWorkView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opening the account list says when there is no verified account.
        /// </summary>
        private void Account_DropDownOpened(object sender, System.EventArgs e)
        {
            ((KakaoBackPostWorkViewModel)DataContext).ImportAccountCommand.Execute(null);
        }
    }
}
