using System.Windows.Controls;

namespace SnsPro.Views
{
    /// <summary>
    /// WriteSettingView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class WriteSettingView : UserControl
    {
        public WriteSettingView()
        {
            InitializeComponent();
        }
    }
}
