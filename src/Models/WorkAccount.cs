/*
 * Models the accounts used for work. WorkAccount holds the login id and password, a Post as
 * content, a delay choice and a verification state; KakaoWorkAccount and BandWorkAccount add
 * channel or band selection, cookies and request headers. Setters store the value and pass the
 * property's name to OnPropertyChanged, and two of them also update dependent properties: isCert
 * rewrites the status text, and workPublicEnabled refills the visibility options. Members marked
 * JsonIgnore are left out when Json.NET serializes the object.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Net;
using System.Collections.Specialized;
using OpenQA.Selenium;
using Newtonsoft.Json;

namespace SnsPro.Models {
    public class WorkAccount : ObservableObject {
        string _tick;
        string _idx;
        string _workAccountId;
        string _workAccountPwd;
        /// <summary>
        /// Each account starts with its own empty Post, so workAccountContent is not null until
        /// replaced.
        /// </summary>
        Post _workAccountContent = new Post();
        bool _isChecked = false;
        bool _isCert = false;
        string _workDelay;
        /// <summary>
        /// The status text stays "검증대기" until isCert or displayWorkAccountState is assigned.
        /// </summary>
        string _displayWorkAccountState = "검증대기";

        public string tick {
            get {
                return _tick;
            }
            set {
                _tick = value;
                OnPropertyChanged( "tick" );
            }
        }


        public string idx {
            get {
                return _idx;
            }
            set {
                _idx = value;
                OnPropertyChanged( "idx" );
            }
        }

        public string workAccountId {
            get {
                return _workAccountId;
            }
            set {
                _workAccountId = value;
                OnPropertyChanged( "workAccountId" );
            }
        }

        public string workAccountPwd {
            get {
                return _workAccountPwd;
            }
            set {
                _workAccountPwd = value;
                OnPropertyChanged( "workAccountPwd" );
            }
        }

        public Post workAccountContent {
            get {
                return _workAccountContent;
            }
            set {
                _workAccountContent = value;
                OnPropertyChanged( "workAccountContent" );
            }
        }

        public bool isChecked {
            get {
                return _isChecked;
            }
            set {
                _isChecked = value;
                OnPropertyChanged( "isChecked" );
            }
        }

        /// <summary>
        /// Any assignment, even of the current value, sets displayWorkAccountState to "검증성공" for
        /// true or "검증실패" for false. That property's notification fires before the one for isCert.
        /// </summary>
        public bool isCert {
            get {
                return _isCert;
            }
            set {
                _isCert = value;
                if( _isCert )
                    displayWorkAccountState = "검증성공";
                else
                    displayWorkAccountState = "검증실패";
                OnPropertyChanged( "isCert" );
            }
        }

        public string displayWorkAccountState {
            get {
                return _displayWorkAccountState;
            }
            set {
                _displayWorkAccountState = value;
                OnPropertyChanged( "displayWorkAccountState" );
            }
        }

        /// <summary>
        /// workDelayList starts as an empty collection; workDelay holds the chosen entry as text
        /// and is null until set.
        /// </summary>
        ObservableCollection<string> _workDelayList = new ObservableCollection<string>();

        public ObservableCollection<string> workDelayList {
            get {
                return _workDelayList;
            }
            set {
                _workDelayList = value;
                OnPropertyChanged( "workDelayList" );
            }
        }

        public string workDelay {
            get {
                return _workDelay;
            }
            set {
                _workDelay = value;
                OnPropertyChanged( "workDelay" );
            }
        }
    }

    /// <summary>
    /// Adds a channel choice, a visibility choice and cookies. Counts such as
    /// workAccountChanelCount are strings that start at "0".
    /// </summary>
    public class KakaoWorkAccount : WorkAccount {
        bool _workPublicEnabled = false;
        string _displayChanel = "";
        Chanel _workAccountChanel = new Chanel();
        string _workPublic = "";
        ObservableCollection<Chanel> _workAccountChanelList = new ObservableCollection<Chanel>();
        ObservableCollection<string> _workPublicList = new ObservableCollection<string>();
        string _workAccountChanelCount = "0";
        /// <summary>
        /// packetCookie carries no JsonIgnore, unlike workCookies below, which holds Selenium
        /// cookies and is excluded from serialization.
        /// </summary>
        public CookieContainer packetCookie = new CookieContainer();
        [JsonIgnore]
        public List<OpenQA.Selenium.Cookie> workCookies = new List<OpenQA.Selenium.Cookie>();
        public ObservableCollection<Chanel> workAccountChanelList {
            get {
                return _workAccountChanelList;
            }
            set {
                _workAccountChanelList = value;
                OnPropertyChanged( "workAccountChanelList" );
            }
        }
        public ObservableCollection<string> workPublicList {
            get {
                return _workPublicList;
            }
            set {
                _workPublicList = value;
                OnPropertyChanged( "workPublicList" );
            }
        }

        public Chanel workAccountChanel {
            get {
                return _workAccountChanel;
            }
            set {
                _workAccountChanel = value;
                OnPropertyChanged( "workAccountChanel" );
            }
        }

        public string workPublic {
            get {
                return _workPublic;
            }
            set {
                _workPublic = value;
                OnPropertyChanged( "workPublic" );
            }
        }

        /// <summary>
        /// Turning it on clears workPublicList, fills it with three fixed options and selects the
        /// first, "전체공개". Turning it off clears the list and sets workPublic to an empty string.
        /// The list is filled before workPublic is set, so the selected value is already in the
        /// list when its notification fires. Each set repeats this work even if the value did not
        /// change.
        /// </summary>
        public bool workPublicEnabled {
            get {
                return _workPublicEnabled;
            }
            set {
                _workPublicEnabled = value;
                if( _workPublicEnabled ) {
                    workPublicList.Clear();
                    workPublicList.Add( "전체공개" );
                    workPublicList.Add( "친구공개" );
                    workPublicList.Add( "나만보기" );
                    workPublic = "전체공개";
                }
                else {
                    workPublicList.Clear();
                    workPublic = "";
                }
                OnPropertyChanged( "workPublicEnabled" );

            }
        }

        public string displayChanel {
            get {
                return _displayChanel;
            }
            set {
                _displayChanel = value;
                OnPropertyChanged( "displayChanel" );
            }
        }

        public string workAccountChanelCount {
            get {
                return _workAccountChanelCount;
            }
            set {
                _workAccountChanelCount = value;
                OnPropertyChanged( "workAccountChanelCount" );
            }
        }
    }

    /// <summary>
    /// Adds a band choice, a login type, cookies and request headers. The four header collections
    /// are excluded from Json.NET serialization, while cookies, customCookie and userNo are not
    /// marked.
    /// </summary>
    public class BandWorkAccount : WorkAccount {
        ObservableCollection<string> _workAccountLoginTypeList = new ObservableCollection<string>();
        ObservableCollection<Band> _workAccountBandList = new ObservableCollection<Band>();
        /// <summary>
        /// workCnt and workAccountLoginType are null until set. Every collection starts empty, and
        /// workAccountBandCount starts at the string "0".
        /// </summary>
        string _workCnt;
        ObservableCollection<string> _workCntList = new ObservableCollection<string>();
        ObservableCollection<string> _displayContentList = new ObservableCollection<string>();
        public CookieContainer cookies = new CookieContainer();
        /// <summary>
        /// workAccountBand starts as an empty Band rather than null.
        /// </summary>
        Band _workAccountBand = new Band();
        string _workAccountLoginType;
        /// <summary>
        /// customCookie and userNo are plain auto-properties that start empty and raise no
        /// notification.
        /// </summary>
        public string customCookie { get; set; } = string.Empty;
        string _displayBand = "";
        string _workAccountBandCount = "0";
        string _displayContent = "";
        [JsonIgnore]
        public NameValueCollection bandListHeader { get; set; } = new NameValueCollection();
        [JsonIgnore]
        public NameValueCollection bandListTokenHeader { get; set; } = new NameValueCollection();
        [JsonIgnore]
        public NameValueCollection userNoHeader { get; set; } = new NameValueCollection();
        public string userNo { get; set; } = string.Empty;

        [JsonIgnore]
        public NameValueCollection memberListHeader { get; set; } = new NameValueCollection();

        /// <summary>
        /// The list setters replace the whole collection and notify; changes inside a collection
        /// are reported by ObservableCollection itself.
        /// </summary>
        public ObservableCollection<string> workAccountLoginTypeList {
            get {
                return _workAccountLoginTypeList;
            }
            set {
                _workAccountLoginTypeList = value;
                OnPropertyChanged( "workAccountLoginTypeList" );
            }
        }

        public ObservableCollection<Band> workAccountBandList {
            get {
                return _workAccountBandList;
            }
            set {
                _workAccountBandList = value;
                OnPropertyChanged( "workAccountBandList" );
            }
        }

        public ObservableCollection<string> workCntList {
            get {
                return _workCntList;
            }
            set {
                _workCntList = value;
                OnPropertyChanged( "workCntList" );
            }
        }

        public ObservableCollection<string> displayContentList {
            get {
                return _displayContentList;
            }
            set {
                _displayContentList = value;
                OnPropertyChanged( "displayContentList" );
            }
        }

        public Band workAccountBand {
            get {
                return _workAccountBand;
            }
            set {
                _workAccountBand = value;
                OnPropertyChanged( "workAccountBand" );
            }
        }

        public string workCnt {
            get {
                return _workCnt;
            }
            set {
                _workCnt = value;
                OnPropertyChanged( "workCnt" );
            }
        }

        public string displayBand {
            get {
                return _displayBand;
            }
            set {
                _displayBand = value;
                OnPropertyChanged( "displayBand" );
            }
        }

        public string workAccountBandCount {
            get {
                return _workAccountBandCount;
            }
            set {
                _workAccountBandCount = value;
                OnPropertyChanged( "workAccountBandCount" );
            }
        }

        public string workAccountLoginType {
            get {
                return _workAccountLoginType;
            }
            set {
                _workAccountLoginType = value;
                OnPropertyChanged( "workAccountLoginType" );
            }
        }

        public string displayContent {
            get {
                return _displayContent;
            }
            set {
                _displayContent = value;
                OnPropertyChanged( "displayContent" );
            }
        }
    }
}
