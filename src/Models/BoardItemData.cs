/*
 * Holds one board post: title and body in several language variants, author, date, counters and
 * attachment as strings, plus a selection flag. Most setters store the value and then pass the
 * property's name to OnPropertyChanged; DisPlayName, Link, type, BCODE, DisPlayConetnetString and
 * pagelink do not. GotoLinkCommand wraps GotoLink, which builds a page address from pagelink,
 * b_idx and BCODE and hands it to Process.Start. GotoLink reads those three values at the moment
 * the command runs.
 */
using SnsPro.Helper;
using SnsPro.Utils;
using System.Windows.Input;

namespace SnsPro.Models {
    public class BoardItemData : ObservableObject {
        /// <summary>
        /// DisPlayName and Link are plain auto-properties that start empty. Each run of GotoLink
        /// overwrites Link with the address it builds.
        /// </summary>
        public string DisPlayName { get; set; } = string.Empty;
        public string Link { get; set; } = string.Empty;
        string _b_idx;
        string _href;
        string _b_title;
        string _b_title_en;
        string _b_title_cn;
        string _b_title_jp;
        string _b_contents;
        string _b_contents_en;
        string _b_contents_cn;
        string _b_contents_jp;

        string _b_user_idx;
        string _m_name;
        string _b_regdate;
        string _b_reply;
        string _b_hits;
        string _comment_cnt;
        string _num;
        string _file;
        string _b_cate;
        bool _Select = false;
        string _Contentstring;
        /// <summary>
        /// type has no initializer, so it is null until assigned, unlike BCODE and
        /// DisPlayConetnetString, which start empty.
        /// </summary>
        public string type { get; set; }
        public string BCODE { get; set; } = string.Empty;
        public string DisPlayConetnetString { get; set; } = string.Empty;

        public string b_idx {
            get {
                return _b_idx;
            }
            set {
                _b_idx = value;
                OnPropertyChanged( "b_idx" );
            }
        }

        public string b_title {
            get {
                return _b_title;
            }
            set {
                _b_title = value;
                OnPropertyChanged( "b_title" );
            }
        }
        public string b_title_en {
            get {
                return _b_title_en;
            }
            set {
                _b_title_en = value;
                OnPropertyChanged( "b_title_en" );
            }
        }
        public string b_title_cn {
            get {
                return _b_title_cn;
            }
            set {
                _b_title_cn = value;
                OnPropertyChanged( "b_title_cn" );
            }
        }
        public string b_title_jp {
            get {
                return _b_title_jp;
            }
            set {
                _b_title_jp = value;
                OnPropertyChanged( "b_title_jp" );
            }
        }
        public string b_contents_en {
            get {
                return _b_contents_en;
            }
            set {
                _b_contents_en = value;
                OnPropertyChanged( "b_contents_en" );
            }
        }
        public string b_contents_jp {
            get {
                return _b_contents_jp;
            }
            set {
                _b_contents_jp = value;
                OnPropertyChanged( "b_contents_jp" );
            }
        }

        public string b_hits {
            get {
                return _b_hits;
            }
            set {
                _b_hits = value;
                OnPropertyChanged( "b_hits" );
            }
        }

        public string b_user_idx {
            get {
                return _b_user_idx;
            }
            set {
                _b_user_idx = value;
                OnPropertyChanged( "b_user_idx" );
            }
        }

        public string m_name {
            get {
                return _m_name;
            }
            set {
                _m_name = value;
                // A missing or empty name is replaced with "이름없음" by going through this setter
                // again, so the notification fires twice.
                if( string.IsNullOrEmpty( value ) ) m_name = "이름없음";
                OnPropertyChanged( "m_name" );
            }
        }

        public string b_regdate {
            get {
                return _b_regdate;
            }
            set {
                _b_regdate = value;
                OnPropertyChanged( "b_regdate" );
            }
        }

        public string b_reply {
            get {
                return _b_reply;
            }
            set {
                _b_reply = value;
                OnPropertyChanged( "b_reply" );
            }
        }

        public string comment_cnt {
            get {
                return _comment_cnt;
            }
            set {
                _comment_cnt = value;
                OnPropertyChanged( "comment_cnt" );
            }
        }
        public string num {
            get {
                return _num;
            }
            set {
                _num = value;
                OnPropertyChanged( "num" );
            }
        }
        /// <summary>
        /// Select is the only bool data property and starts false. The others are all strings, so
        /// counts such as b_hits and comment_cnt hold text rather than numbers.
        /// </summary>
        public bool Select {
            get {
                return _Select;
            }
            set {
                _Select = value;
                OnPropertyChanged( "Select" );
            }
        }

        public string b_cate {
            get {
                return _b_cate;
            }
            set {
                _b_cate = value;
                OnPropertyChanged( "b_cate" );
            }
        }

        public string file {
            get {
                return _file;
            }
            set {
                _file = value;
                OnPropertyChanged( "file" );
            }
        }

        public string href {
            get {
                return _href;
            }
            set {
                _href = value;
                OnPropertyChanged( "href" );
            }
        }
        public string Contentstring {
            get {
                return _Contentstring;
            }
            set {
                _Contentstring = value;
                OnPropertyChanged( "Contentstring" );
            }
        }

        /// <summary>
        /// pagelink starts empty, and its setter raises no change notification. It supplies the
        /// path segment between the host and the query string in GotoLink.
        /// </summary>
        string _pagelink = string.Empty;
        public string pagelink {
            get {
                return _pagelink;
            }
            set {
                _pagelink = value;
            }
        }
        /// <summary>
        /// Created on the first read of GotoLinkCommand and reused afterwards. The command
        /// parameter is ignored and no can-execute predicate is given, so the command is always
        /// executable.
        /// </summary>
        ICommand _GotoLinkCommand;
        public ICommand GotoLinkCommand {
            get {
                if( _GotoLinkCommand == null ) {
                    _GotoLinkCommand = new Utils.RelayCommand( param => this.GotoLink() );
                }
                return _GotoLinkCommand;
            }
        }

        /// <summary>
        /// Builds ApiHelper.Method + ApiHelper.Host + "/" + pagelink + "?CODE=" + b_idx +
        /// "&amp;BCODE=" + BCODE, stores it in Link and passes it to Process.Start. For example,
        /// pagelink "view", b_idx "12" and BCODE "N1" give the two ApiHelper values followed by
        /// "/view?CODE=12&amp;BCODE=N1". A null b_idx adds nothing and yields "?CODE=&amp;BCODE=".
        /// Link is assigned before Process.Start runs, so it holds the address even when the start
        /// throws and the exception is swallowed.
        /// </summary>
        protected void GotoLink() {
            try {
                System.Diagnostics.Process.Start( Link = ApiHelper.Method + ApiHelper.Host + "/" + pagelink + "?CODE=" + b_idx + "&BCODE=" + BCODE );
            }
            catch { }
        }

        public string b_contents {
            get {
                return _b_contents;
            }
            set {
                _b_contents = value;
                OnPropertyChanged( "b_contents" );
            }
        }
        public string b_contents_cn {
            get {
                return _b_contents_cn;
            }
            set {
                _b_contents_cn = value;
                OnPropertyChanged( "b_contents_cn" );
            }
        }
    }
}
