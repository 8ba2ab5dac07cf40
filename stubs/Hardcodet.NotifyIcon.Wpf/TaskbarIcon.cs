// Stand-in for Hardcodet.NotifyIcon.Wpf (the Windows tray icon), which no package registry here
// serves. It is a plain element that holds a DataContext, a ContextMenu, an icon and a tooltip and
// puts nothing in a tray.
using System;
using System.Windows;

namespace Hardcodet.Wpf.TaskbarNotification
{
    public class TaskbarIcon : FrameworkElement, IDisposable
    {
        public System.Drawing.Icon Icon { get; set; }

        public string ToolTipText { get; set; }

        public void Dispose()
        {
        }
    }
}
