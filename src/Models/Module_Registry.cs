/*
 * Reads, writes and deletes named values under subkeys of HKEY_CURRENT_USER, and registers a URL
 * protocol handler under HKEY_CLASSES_ROOT that starts the running assembly. Each method catches
 * its own exceptions: ReadRegKey shows them in a message box and returns the default, and the
 * others return false or nothing.
 */
using System;
using Microsoft.Win32;
using System.Reflection;
using System.Windows;
namespace SnsPro.Models {
    static class Module_Registry {
        public static void ClassesReadRegKey() {
            try {
                RegistryKey CompanyRootKey = Registry.ClassesRoot.CreateSubKey( "이메일발송기" );
                CompanyRootKey.SetValue( "URL Protocol", "" );

                RegistryKey CompanyRootKey1 = Registry.ClassesRoot.CreateSubKey( "이메일발송기\\shell" );

                RegistryKey CompanyRootKey2 = Registry.ClassesRoot.CreateSubKey( "이메일발송기\\shell\\open" );

                RegistryKey CompanyRootKey3 = Registry.ClassesRoot.CreateSubKey( "이메일발송기\\shell\\open\\command" );
                Assembly executing = Assembly.GetExecutingAssembly();
                String value = executing.Location;
                // The command is the quoted assembly path followed by "%1", which Windows replaces
                // with the opened address. Together with the empty "URL Protocol" value, this
                // marks the fixed key name as a link scheme.
                CompanyRootKey3.SetValue( "", "\"" + value + "\" \"%1\"" );
                CompanyRootKey.Close(); CompanyRootKey1.Close(); CompanyRootKey2.Close(); CompanyRootKey3.Close();
                Registry.ClassesRoot.Close();
            }
            catch( Exception ) {
            }
        }
        public static object ReadRegKey( String KeyString, String KeyName, Object DefaultValue ) {
            Object KeyValue = null;
            try {
                // Missing values are created. A first call with default true stores and returns
                // true, and later calls return the stored text "True".
                using( RegistryKey key = Registry.CurrentUser.CreateSubKey( KeyString ) ) {
                    KeyValue = key.GetValue( KeyName );
                    if( KeyValue == null ) {
                        key.SetValue( KeyName, DefaultValue );
                        KeyValue = DefaultValue;
                    }
                }
                Registry.CurrentUser.Close();
            }
            catch( Exception ex ) {
                MessageBox.Show( ex.ToString() );
                return DefaultValue;
            }
            return KeyValue;
        }

        public static bool WriteRegKey( String KeyString, String KeyName, Object KeyValue ) {
            try {
                // SetValue stores an int as a number, but a bool or most other types as text.
                using( RegistryKey key = Registry.CurrentUser.CreateSubKey( KeyString ) ) key.SetValue( KeyName, KeyValue );
                Registry.CurrentUser.Close();
                return true;
            }
            catch {
                return false;
            }
        }

        public static bool DeleteRegKey( String KeyString, String KeyName ) {
            try {
                // A missing subkey (null key) or a missing value throws, and the method returns
                // false.
                using( RegistryKey key = Registry.CurrentUser.OpenSubKey( KeyString, true ) ) key.DeleteValue( KeyName );
                Registry.CurrentUser.Close();
                return true;
            }
            catch {
                return false;
            }
        }
    }
}
