/*
 * Supplies two commands, each created on first read and reused after that. One shows, restores and
 * activates the main window kept in Module_Main. The other shuts the whole application down.
 */
using System.Windows;
using System.Windows.Input;
using SnsPro.Utils;

namespace SnsPro.ViewModels
{
    /// <summary>
    /// 트레이 아이콘 메뉴: 창 보이기, 프로그램 종료.
    /// </summary>
    public class NotifyIconViewModel
    {
        public MainWindowViewModel mainWindowModel { get; set; } = null;

        private ICommand _ShowWindowCommand;
        public ICommand ShowWindowCommand
        {
            get
            {
                if (_ShowWindowCommand == null)
                {
                    _ShowWindowCommand = new RelayCommand(param =>
                    {
                        // Show alone leaves a minimized window minimized, so the state is set back
                        // to Normal and Activate then brings the window to the front.
                        Module_Main._mainWindow.Show();
                        Module_Main._mainWindow.WindowState = WindowState.Normal;
                        Module_Main._mainWindow.Activate();
                    });
                }
                return _ShowWindowCommand;
            }
        }

        private ICommand _ExitApplicationCommand;
        public ICommand ExitApplicationCommand
        {
            get
            {
                if (_ExitApplicationCommand == null)
                    _ExitApplicationCommand = new RelayCommand(param => Application.Current.Shutdown());
                return _ExitApplicationCommand;
            }
        }
    }
}
