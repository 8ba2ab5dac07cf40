/*
 * Keeps user settings in memory and mirrors each change into the current user's registry. Every
 * setter except FileReceivePath writes the new value through Module_Registry.WriteRegKey under
 * Module_Main.regPath, using the property name as the value name. Field initializers set the
 * backing fields directly, so a default such as AutoStart = true is not written until a setter
 * runs. Of these properties, only LoginIDSaveFlag also calls OnPropertyChanged.
 */
using System;

namespace SnsPro.Models {
    public class EnvironmentInfoType : ObservableObject {
        /// <summary>
        /// _Guid is public, so assigning it directly skips the registry write that the Guid setter
        /// performs.
        /// </summary>
        public string _Guid;
        bool _LoginIDSaveFlag;
        bool _AutoOrgnExpandAll;
        string _ReadAlarmDate;
        bool _AutoStart = true;
        bool _Auto3DayAlarm = true;
        bool _AutoLogin = false;
        string _LoginID = "";
        string _LoginPassword = "";

        public string Guid {
            get {
                return _Guid;
            }
            set {
                _Guid = value;
                // The boolean result of WriteRegKey is ignored here and in the other setters. A
                // failed write therefore leaves the in-memory value changed and the registry
                // unchanged.
                Module_Registry.WriteRegKey( Module_Main.regPath, "Guid", Guid );
            }
        }

        public bool LoginIDSaveFlag {
            get {
                return _LoginIDSaveFlag;
            }
            set {
                _LoginIDSaveFlag = value;
                Module_Registry.WriteRegKey( Module_Main.regPath, "LoginIDSaveFlag", LoginIDSaveFlag );
                OnPropertyChanged( "LoginIDSaveFlag" );
            }
        }

        public bool AutoStart {
            get {
                return _AutoStart;
            }
            set {
                _AutoStart = value;
                Module_Registry.WriteRegKey( Module_Main.regPath, "AutoStart", AutoStart );
            }
        }

        public bool Auto3DayAlarm {
            get {
                return _Auto3DayAlarm;
            }
            set {
                _Auto3DayAlarm = value;
                Module_Registry.WriteRegKey( Module_Main.regPath, "Auto3DayAlarm", Auto3DayAlarm );
            }
        }

        public bool AutoOrgnExpandAll {
            get {
                return _AutoOrgnExpandAll;
            }
            set {
                _AutoOrgnExpandAll = value;
                Module_Registry.WriteRegKey( Module_Main.regPath, "AutoOrgnExpandAll", AutoOrgnExpandAll );
            }
        }

        public bool AutoLogin {
            get {
                return _AutoLogin;
            }
            set {
                _AutoLogin = value;
                Module_Registry.WriteRegKey( Module_Main.regPath, "AutoLogin", AutoLogin );
            }
        }

        public string ReadAlarmDate {
            get {
                return _ReadAlarmDate;
            }
            set {
                _ReadAlarmDate = value;
                Module_Registry.WriteRegKey( Module_Main.regPath, "ReadAlarmDate", ReadAlarmDate );
            }
        }

        /// <summary>
        /// FileReceivePath is not written to the registry; it lives only as long as this object.
        /// </summary>
        public string FileReceivePath {
            get;
            set;
        }

        public string LoginID {
            get {
                return _LoginID;
            }
            set {
                _LoginID = value;
                Module_Registry.WriteRegKey( Module_Main.regPath, "LoginID", LoginID );
            }
        }

        public string LoginPassword {
            get {
                return _LoginPassword;
            }
            set {
                _LoginPassword = value;
                // The field keeps the value as assigned, while the registry receives the result of
                // Module_Main.EncryptData applied to it.
                Module_Registry.WriteRegKey( Module_Main.regPath, "LoginPassword", Module_Main.EncryptData( LoginPassword ) );
            }
        }
    }
}
