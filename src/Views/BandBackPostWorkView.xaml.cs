using SnsPro.BandWorkers;
using SnsPro.Helper;
using SnsPro.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace SnsPro.Views
{
    /// <summary>
    /// BandBackPostWorkView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BandBackPostWorkView : UserControl
    {
        /// <summary>
        /// Loads its XAML, which binds the backup tab's BandBackPostWorkViewModel.
        /// </summary>
        public BandBackPostWorkView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opening the account or band list says when there is nothing to choose.
        /// </summary>
        private void Account_DropDownOpened(object sender, System.EventArgs e)
        {
            ((BandBackPostWorkViewModel)DataContext).ImportAccountCommand.Execute(null);
        }

        private void Band_DropDownOpened(object sender, System.EventArgs e)
        {
            ((BandBackPostWorkViewModel)DataContext).AccountBandListCommand.Execute(null);
        }
    }
}
