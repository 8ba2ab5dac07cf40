/*
 * Starts the app as a single instance. If another process with the same product name is running,
 * it shows a notice and shuts down. Otherwise it creates the main window with a
 * MainWindowViewModel and links that view model both ways with the tray icon resource, so each
 * side can reach the other.
 */
using Hardcodet.Wpf.TaskbarNotification;
using System.Windows;

namespace SnsPro
{
    /// <summary>
    /// App.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class App : Application
    {
        TaskbarIcon notifyIcon;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            if (Module_Main.GetOverlapStatus() == true)
            {
                // _mainWindow is still null here, so the notice is centered on the screen rather
                // than owned by a window.
                Module_Main.ShowMessageBox(null, "이전 프로그램이 실행 중입니다. 현재 프로그램을 종료하겠습니다.");
                Current.Shutdown();
            }
            else
            {

                Windows.Win_MainWindow window = new Windows.Win_MainWindow();
                Module_Main._mainWindow = window;

                var mainWindowModel = new ViewModels.MainWindowViewModel();
                window.DataContext = mainWindowModel;

                window.Show();


                // NotifyIcon 리소스 선언
                notifyIcon = (TaskbarIcon)FindResource("NotifyIcon");

                (notifyIcon.DataContext as ViewModels.NotifyIconViewModel).mainWindowModel = mainWindowModel;

                mainWindowModel.notifyIcon = notifyIcon;
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            if (notifyIcon != null)
                notifyIcon.Dispose(); //the icon would clean up automatically, but this is cleaner

            base.OnExit(e);
        }
    }
}
