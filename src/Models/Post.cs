/*
 * Holds one post to publish: title, content, a display form of the content, an image folder path,
 * an image count, a link path and a selection flag, plus a list of PostImage entries. Setters
 * store the value and pass the property's name to OnPropertyChanged, except isChecked, which uses
 * RaisePropertyChanged.
 */
using System.Collections.Generic;

namespace SnsPro.Models {
    public class Post : ObservableObject{
        string _tick;
        string _idx;
        /// <summary>
        /// Title and folder path start empty; tick, idx, content, display content and link path
        /// start null.
        /// </summary>
        string _postTitle = string.Empty;
        string _postContent;
        string _postDisplayContent;
        /// <summary>
        /// postImageList is a public field, so adding or removing images raises no notification.
        /// postImageCnt is a separate string that starts at "0" and is not derived from this list.
        /// </summary>
        public List<PostImage> postImageList = new List<PostImage>();
        string _postImageFolderPath = string.Empty;
        string _postImageCnt = "0";
        string _postLinkPath;
        bool _isChecked = false;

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

        public string postTitle {
            get {
                return _postTitle;
            }
            set {
                _postTitle = value;
                OnPropertyChanged( "postTitle" );
            }
        }

        public string postContent {
            get {
                return _postContent;
            }
            set {
                _postContent = value;
                OnPropertyChanged( "postContent" );
            }
        }
        public string postDisplayContent {
            get {
                return _postDisplayContent;
            }
            set {
                _postDisplayContent = value;
                OnPropertyChanged( "postDisplayContent" );
            }
        }

        public string postImageFolderPath {
            get {
                return _postImageFolderPath;
            }
            set {
                _postImageFolderPath = value;
                OnPropertyChanged( "postImageFolderPath" );
            }
        }

        public string postImageCnt {
            get {
                return _postImageCnt;
            }
            set {
                _postImageCnt = value;
                OnPropertyChanged( "postImageCnt" );
            }
        }

        public string postLinkPath {
            get {
                return _postLinkPath;
            }
            set {
                _postLinkPath = value;
                OnPropertyChanged( "postLinkPath" );
            }
        }

        public bool isChecked {
            get {
                return _isChecked;
            }
            set {
                _isChecked = value;
                RaisePropertyChanged( "isChecked" );
            }
        }
    }

    /// <summary>
    /// Plain holder for one image: file name, full path and web address, each an empty string until
    /// set.
    /// </summary>
    public class PostImage {
        public string fileName = string.Empty;
        public string fileFullPath = string.Empty;
        public string webUrl = string.Empty;
    }
}
