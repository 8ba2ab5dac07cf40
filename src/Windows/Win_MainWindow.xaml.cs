using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SnsPro.ViewModels;

namespace SnsPro.Windows
{
    /// <summary>
    /// Win_MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Win_MainWindow : Window
    {
        /// <summary>
        /// 메인 윈도우의 페이지 (MainWindowViewModel.VisibleIDX)
        /// </summary>
        public enum WINDOW_IDX
        {
            Login, Register1, Register2, SignOK, PwdSearch, Notice, Loading, Default, Payment
        }

        public Win_MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closing only hides the window; the tray menu shows it again or ends the program.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Module_Main.WindowClose(this);
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            (DataContext as MainWindowViewModel)?.BandBackPostWorkViewModel.ChangeSize(this);
        }

        /// <summary>
        /// A PasswordBox cannot bind its password: it is copied into the view model property named
        /// in its Tag.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var passwordBox = (PasswordBox)sender;
            passwordBox.DataContext?.GetType().GetProperty((string)passwordBox.Tag).SetValue(passwordBox.DataContext, passwordBox.Password);
        }

        /// <summary>
        /// A page is shown after its reset: its PasswordBox shows what the view model now holds, so
        /// a reset that empties the password empties the box too.
        /// </summary>
        private void PasswordBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var passwordBox = (PasswordBox)sender;
            if (passwordBox.IsVisible && passwordBox.DataContext != null)
                passwordBox.Password = (string)passwordBox.DataContext.GetType().GetProperty((string)passwordBox.Tag).GetValue(passwordBox.DataContext) ?? string.Empty;
        }

        /// <summary>
        /// Choosing a period recomputes the price.
        /// </summary>
        private void Period_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
                (((FrameworkElement)sender).DataContext as PaymentViewModel)?.MonthChangeCommand.Execute(null);
        }
    }
}
