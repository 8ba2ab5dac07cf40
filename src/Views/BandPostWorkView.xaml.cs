using System.Windows.Controls;

namespace SnsPro.Views
{
    /// <summary>
    /// BandPostWorkView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BandPostWorkView : UserControl
    {
        public BandPostWorkView()
        {
            InitializeComponent();
        }
    }
}
