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
        /// Only loads its XAML, which holds an empty Grid; there is no behaviour here.
        /// </summary>
        public BandBackPostWorkView()
        {
            InitializeComponent();
        }

       
    }
}
