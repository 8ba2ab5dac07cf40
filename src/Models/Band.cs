/*
 * Holds one band entry: the identifier, name and member count are strings, and isChecked is a bool
 * that starts false. Every setter stores the value first and then passes the property's own name
 * to OnPropertyChanged.
 */
namespace SnsPro.Models {
    public class Band : ObservableObject{

        string _no;
        public string no {
            get {
                return _no;
            }
            set {
                _no = value;
                OnPropertyChanged( "no" );
            }
        }
        string _name;
        public string name {
            get {
                return _name;
            }
            set {
                _name = value;
                OnPropertyChanged( "name" );
            }
        }
        string _memberCnt;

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
