/*
 * Holds one channel entry: url and name start empty, memberCnt starts as "0", and isChecked starts
 * false. Each setter stores the value and then passes the property's own name to
 * OnPropertyChanged.
 */
namespace SnsPro.Models {
    public class Chanel : ObservableObject {
        string _url = string.Empty;
        public string url {
            get {
                return _url;
            }
            set {
                _url = value;
                OnPropertyChanged( "url" );
            }
        }
        string _name = string.Empty;
        public string name {
            get {
                return _name;
            }
            set {
                _name = value;
                OnPropertyChanged( "name" );
            }
        }
        /// <summary>
        /// memberCnt is kept as text, so the starting "0" is a string, not a number.
        /// </summary>
        string _memberCnt = "0";

        public string memberCnt {
            get {
                return _memberCnt;
            }
            set {
                _memberCnt = value;
                OnPropertyChanged( "memberCnt" );
            }
        }
        bool _isChecked = false;

        public bool isChecked {
            get {
                return _isChecked;
            }
            set {
                _isChecked = value;
                OnPropertyChanged( "isChecked" );
            }
        }
    }
}
