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
    }
}
