using System;
using System.Windows;

namespace SnsPro.ViewModels
{
    /// <summary>
    /// 작업 쓰레드에서 UI 쓰레드로 동기 실행
    /// </summary>
    public static class DispatcherService
    {
        /// <summary>
        /// Runs the action on the application's dispatcher and returns after it ran, so the caller
        /// can read what it set. It runs directly when already on that thread or when there is no
        /// application.
        /// </summary>
        public static void Invoke(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;

            if (dispatcher == null || dispatcher.CheckAccess())
                action();
            else
                dispatcher.Invoke(action);
        }
    }
}
