/*
 * Yes/No dialog that reports the choice through Module_Main.YesNo and then closes; the close icon
 * closes it without reporting anything.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace SnsPro.Windows
{
    /// <summary>
    /// Win_QuestionBox.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Win_QuestionBox : Window
    {
        public Win_QuestionBox()
        {
            InitializeComponent();
        }

        private void IMG_CLOSE_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void bd_OK_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Module_Main.YesNo("Yes");
            Close();
        }

        private void bd_Cancel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Module_Main.YesNo("No");
            Close();
        }

        /// <summary>
        /// Return and Space both count as Yes, so confirming is the keyboard default; every other
        /// key is ignored.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Return || e.Key == Key.Space)
            {
                Module_Main.YesNo("Yes");
                Close();
            }
        }
    }
}
