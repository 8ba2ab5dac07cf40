/*
 * Holds start and end gradient colour strings for three tabs, all "Transparent" at first. Default
 * puts all six back to "Transparent". SetFocus gives one tab, chosen by a string key, a fixed pair
 * of colours, and each change goes through RaisePropertyChanged with the property's name. SetFocus
 * leaves the other tabs as they are, so calling Default first leaves only the chosen tab coloured.
 */
namespace SnsPro.Models {
    public class Gradi :ObservableObject {
        /// <summary>
        /// Colours are stored as text, such as "Transparent" or a hex code, not as brush objects.
        /// </summary>
        string _bandPostTabGradientStart = "Transparent";

        public string bandPostTabGradientStart {
            get {
                return _bandPostTabGradientStart;
            }
            set {
                _bandPostTabGradientStart = value;
                RaisePropertyChanged( "bandPostTabGradientStart" );
            }
        }
        string _bandPostTabGradientEnd = "Transparent";

        public string bandPostTabGradientEnd {
            get {
                return _bandPostTabGradientEnd;
            }
            set {
                _bandPostTabGradientEnd = value;
                RaisePropertyChanged( "bandPostTabGradientEnd" );
            }
        }
        string _bandBackUpTabGradientStart = "Transparent";

        public string bandBackUpTabGradientStart {
            get {
                return _bandBackUpTabGradientStart;
            }
            set {
                _bandBackUpTabGradientStart = value;
                RaisePropertyChanged( "bandBackUpTabGradientStart" );
            }
        }
        string _bandBackUpTabGradientEnd = "Transparent";

        public string bandBackUpTabGradientEnd {
            get {
                return _bandBackUpTabGradientEnd;
            }
            set {
                _bandBackUpTabGradientEnd = value;
                RaisePropertyChanged( "bandBackUpTabGradientEnd" );
            }
        }
        string _kakaoPostTabGradientStart = "Transparent";

        public string kakaoPostTabGradientStart {
            get {
                return _kakaoPostTabGradientStart;
            }
            set {
                _kakaoPostTabGradientStart = value;
                RaisePropertyChanged( "kakaoPostTabGradientStart" );
            }
        }
        string _kakaoPostTabGradientEnd = "Transparent";
        public string kakaoPostTabGradientEnd {
            get {
                return _kakaoPostTabGradientEnd;
            }
            set {
                _kakaoPostTabGradientEnd = value;
                RaisePropertyChanged( "kakaoPostTabGradientEnd" );
            }
        }

        public void Default() {
            // The chained assignment runs right to left, so each of the six setters runs once and
            // each raises its own notification.
            kakaoPostTabGradientStart = kakaoPostTabGradientEnd = 
            bandBackUpTabGradientEnd    = 
            bandBackUpTabGradientStart = 
            bandPostTabGradientEnd      = 
            bandPostTabGradientStart    = "Transparent";
        }

        /// <summary>
        /// type must match "bandPost", "bandBackup" or "kakaoPost" exactly, including case. Any
        /// other value, null included, falls to default and changes nothing. For "bandBackup", the
        /// bandBackUp pair is the one that gets set.
        /// </summary>
        public void SetFocus( string type ) {
            switch( type ) {
                case "bandPost":
                    bandPostTabGradientStart = "#3b3d4c";
                    bandPostTabGradientEnd = "#469656";
                    break;
                case "bandBackup":
                    bandBackUpTabGradientStart = "#3b3d4c";
                    bandBackUpTabGradientEnd = "#469656";
                    break;
                case "kakaoPost":
                    kakaoPostTabGradientStart = "#3b3d4c";
                    kakaoPostTabGradientEnd = "#469656";
                    break;
                default:
                    break;
            }
            
        }
    }
}
