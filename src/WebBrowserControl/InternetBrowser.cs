using System;
using System.Diagnostics;
using Microsoft.Win32;

namespace SnsPro.WebBrowserControl
{
    /// <summary>
    /// WinForms WebBrowser 가 IE7 모드 대신 설치된 IE 버전으로 페이지를 그리도록 설정
    /// </summary>
    public static class InternetBrowser
    {
        const string EmulationKey = @"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION";

        /// <summary>
        /// Writes this executable's FEATURE_BROWSER_EMULATION value under HKEY_CURRENT_USER: 11001
        /// (IE11 edge mode). A failed write leaves the default mode.
        /// </summary>
        public static bool SetBrowserEmulationVersion()
        {
            try
            {
                string programName = System.IO.Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName);

                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(EmulationKey))
                {
                    key.SetValue(programName, 11001, RegistryValueKind.DWord);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
