/*
 * Closes the message window on a left click of its OK element, or on Return, Space or Escape; any
 * other key leaves it open.
 */
using System.Windows;
using System.Windows.Input;

namespace SnsPro.Windows
{
    /// <summary>
    /// Win_MessageBox.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Win_MessageBox : Window
    {
        public Win_MessageBox()
        {
            InitializeComponent();
        }

        private void OK_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Space || e.Key == Key.Escape)
                Close();
        }
    }
}
