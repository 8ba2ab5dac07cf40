// Stand-in for Hardcodet.NotifyIcon.Wpf (the Windows tray icon), which no package registry here
// serves. It is a plain element that holds a DataContext and a ContextMenu and puts no icon in a
// tray.
using System;
using System.Windows;

namespace Hardcodet.Wpf.TaskbarNotification
{
    public class TaskbarIcon : FrameworkElement, IDisposable
    {
        public void Dispose()
        {
        }
    }
}
