/*
 * The editor page for a band post: title, content and a folder of images. The constructor used
 * sets the mode: with a post, isEditFileTick holds its tick and the OK button reads as edit, and
 * without one it is empty and the button reads as add. On OK, edit mode updates the matching post
 * in the parent's postList, renames its labels in each work account and rewrites its JSON entry.
 * Add mode creates a post with a new tick, stores it in the JSON, then adds it and its label to
 * the parent's lists. Both paths close the window, and so does any failure.
 */
using Newtonsoft.Json.Linq;
using SnsPro.Helper;
using SnsPro.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;

namespace SnsPro.ViewModels
{
    public class WriteSettingViewModel : ObservableObject, IPageViewModel
    {
        private BandPostWorkViewModel _postWorkViewModel;
        public string Name
        {
            get { return "WriteSettingViewModel"; }
        }
        

        /// <summary>
        /// A non-empty value means edit mode. It is the tick of the post being edited, and
        /// WriteSetOk uses it to find that post in postList.
        /// </summary>
        public string isEditFileTick = string.Empty;

        private string _writeOkText = "";
        public string writeOkText
        {
            get { return this._writeOkText; }
            set { this._writeOkText = value; this.OnPropertyChanged("writeOkText"); }
        }

        private string _postTitle = "";
        public string postTitle
        {
            get { return this._postTitle; }
            set { this._postTitle = value; this.OnPropertyChanged("postTitle"); }
        }

        private string _postImageCnt = "0";
        public string postImageCnt
        {
            get { return this._postImageCnt; }
            set { this._postImageCnt = value; this.OnPropertyChanged("postImageCnt"); }
        }

        /// <summary>
        /// This list instance is assigned to the post on OK, not copied, so the post and this page
        /// share it afterwards.
        /// </summary>
        List<Models.PostImage> postImageList = new List<Models.PostImage>();

        private string _postImagePath = "";
        public string postImagePath
        {
            get { return this._postImagePath; }
            set { this._postImagePath = value; this.OnPropertyChanged("postImagePath"); }
        }

        private string _postContent = "";
        public string postContent
        {
            get { return this._postContent; }
            set { this._postContent = value; this.OnPropertyChanged("postContent"); }
        }
        

        /// <summary>
        /// View에서 버튼 이벤트
        /// </summary>
        #region --# Command
        ICommand _WriteCancelCommand;
        ICommand _WriteOkCommand;
        ICommand _SetImageFolderCommand;

        public ICommand WriteCancelCommand
        {
            get
            {
                if (_WriteCancelCommand == null)
                    _WriteCancelCommand = new RelayCommand(param => WriteSetCancel());
                return _WriteCancelCommand;
            }
        }

        public ICommand WriteOkCommand
        {
            get
            {
                if (_WriteOkCommand == null)
                    _WriteOkCommand = new RelayCommand(param => WriteSetOk());
                return _WriteOkCommand;
            }
        }

        public ICommand SetImageFolderCommand
        {
            get
            {
                if (_SetImageFolderCommand == null)
                    _SetImageFolderCommand = new RelayCommand(param => SetImageFolder());
                return _SetImageFolderCommand;
            }
        }
        #endregion --# End Command
        

        /// <summary>
        /// 생성자
        /// </summary>
        public WriteSettingViewModel(BandPostWorkViewModel postWorkViewModel)
        {
            _postWorkViewModel = postWorkViewModel;

            isEditFileTick = string.Empty;
            writeOkText = "추가";
        }

        /// <summary>
        /// 등록문서 수정 
        /// </summary>
        public WriteSettingViewModel(BandPostWorkViewModel postWorkViewModel, Models.Post post)
        {
            _postWorkViewModel = postWorkViewModel;
            
            postTitle = post.postTitle;
            
            postContent = post.postContent;

            if(!post.postImageFolderPath.Equals(string.Empty))
            {
                postImagePath = post.postImageFolderPath;
                
                if (post.postImageList.Count > 0)
                {
                    foreach (var images in post.postImageList)
                    {
                        postImageList.Add(images);
                    }
                }

                postImageCnt = post.postImageCnt;
            }
            
            isEditFileTick = post.tick;
            writeOkText = "수정";
        }

        //문서 작성 취소
        private void WriteSetCancel()
        {
            Module_Main.ShowQuestionBox("", "작성을 취소하시겠습니까? ");

            if(Module_Main.IsYesNo)
            {
                Module_Main.WindowClose(Module_Main._writeWindow);
            }
        }
        
        //이미지 폴더 설정
        private void SetImageFolder()
        {
            // A cancelled dialog changes nothing. An OK answer always clears the current images
            // first.
            System.Windows.Forms.FolderBrowserDialog fbDailo = new System.Windows.Forms.FolderBrowserDialog();

            if (fbDailo.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                postImageList.Clear();

                // Only a folder with no files at all triggers the message and a reset. A folder
                // that has files but no images keeps its path, and the count becomes "0".
                if(Directory.GetFiles(fbDailo.SelectedPath).Length < 1)
                {
                    Module_Main.ShowMessageBox("", "선택한 폴더 내에 이미지 파일이 없습니다.");
                    postImagePath = string.Empty;
                    postImageCnt = "0";
                }
                else
                {
                    postImagePath = fbDailo.SelectedPath;

                    DirectoryInfo di = new DirectoryInfo(fbDailo.SelectedPath);
                    FileInfo[] allFiles = di.GetFiles();

                    //파일의 전체 경로와 전체 이름 리스트로 저장 또는 UI에 출력
                    foreach (FileInfo fileinfo in allFiles)
                    {
                        // Extensions are compared in lower case. For example, "a.PNG" and "b.jpeg"
                        // are kept and "c.txt" is skipped, so the count becomes "2".
                        if (!(fileinfo.Extension.ToLower().Equals(".png") || fileinfo.Extension.ToLower().Equals(".bmp") || fileinfo.Extension.ToLower().Equals(".gif") || fileinfo.Extension.ToLower().Equals(".jpg") || fileinfo.Extension.ToLower().Equals(".jpeg") || fileinfo.Extension.ToLower().Equals(".ico"))) continue;

                        Models.PostImage image = new Models.PostImage();
                        image.fileFullPath = fileinfo.FullName;
                        image.fileName = fileinfo.Name;

                        postImageList.Add(image);
                    }

                    postImageCnt = postImageList.Count.ToString();
                }
                
            }
        }

        //문서 설정 수정의 경우 json 저장
        public void PostJsonEdit(Models.Post post)
        {
            if (post == null) return;


            JsonController.bandPostJObject[post.tick]["postTitle"] = post.postTitle;
            JsonController.bandPostJObject[post.tick]["postContent"] = post.postContent;
            JsonController.bandPostJObject[post.tick]["postImageFolderPath"] = post.postImageFolderPath;
            JsonController.bandPostJObject[post.tick]["postImageCnt"] = post.postImageCnt;

            //이미지 파일 JArray
            JArray jimageArrays = new JArray();

            foreach (var image in post.postImageList)
            {
                JObject jimageObject = new JObject();

                jimageObject.Add("fileFullPath", image.fileFullPath);
                jimageObject.Add("fileName", image.fileName);

                jimageArrays.Add(jimageObject);
            }

            JsonController.bandPostJObject[post.tick]["postImages"] = jimageArrays;
            
            JsonController.SaveBandPostJson();
        }

        //문서 설정 추가의 경우 json 저장
        public void PostJsonSave(Models.Post post)
        {
            if (post == null) return;

            // The new entry gets the same fields as an edited one. JObject.Add throws when the
            // tick is already a key, so each tick must be unique; the catch in WriteSetOk reports
            // that as a failure.
            JObject postObject = new JObject();

            postObject.Add("postTitle", post.postTitle);
            postObject.Add("postContent", post.postContent);
            postObject.Add("postImageFolderPath", post.postImageFolderPath);
            postObject.Add("postImageCnt", post.postImageCnt);

            //이미지 파일 JArray
            JArray jimageArrays = new JArray();

            foreach (var image in post.postImageList)
            {
                JObject jimageObject = new JObject();

                jimageObject.Add("fileFullPath", image.fileFullPath);
                jimageObject.Add("fileName", image.fileName);

                jimageArrays.Add(jimageObject);
            }

            postObject.Add("postImages", jimageArrays);

            JsonController.bandPostJObject.Add(
                        new JProperty(post.tick, postObject)
                        );

            JsonController.SaveBandPostJson();
        }

        //등록 문서 설정 완료
        private void WriteSetOk()
        {
            // Only the empty string is rejected, so a title or content made of spaces passes.
            if (postTitle.Equals(string.Empty))
            {
                Module_Main.ShowMessageBox("", "제목을 입력해주세요.");
                return;
            }

            if (postContent.Equals(string.Empty))
            {
                Module_Main.ShowMessageBox("", "내용을 입력해주세요.");
                return;
            }


            try
            {
                if (!isEditFileTick.Equals(string.Empty))
                {
                    
                    //문서수정
                    Module_Main.ShowQuestionBox("", "등록문서를 수정하시겠습니까?");

                    // Answering no returns before the window is closed, so the editor stays open
                    // with its input intact.
                    if (!Module_Main.IsYesNo) return;

                    foreach (var post in _postWorkViewModel.postList)
                    {
                        
                        if (post.tick.Equals(isEditFileTick))
                        {
                            post.postTitle = postTitle;
                            post.postImageFolderPath = postImagePath;
                            post.postContent = postContent;
                            post.postImageList = postImageList;
                            post.postImageCnt = postImageCnt;

                            
                            if (_postWorkViewModel.workList.Count > 0)
                            {
                                foreach (var workAccount in _postWorkViewModel.workList)
                                {
                                    // A label's idx is the first piece strSplit gives for the " :
                                    // " separator, and it is compared as a string with the post's
                                    // idx.
                                    for (int i = 0; i < workAccount.displayContentList.Count; i++)
                                    {
                                        string postIdx = post.idx;
                                        string labelIdx = workAccount.displayContentList[i].strSplit(" : ")[0];

                                        
                                        if (postIdx.Equals(labelIdx))
                                        {
                                            // The view clears a chosen label that is replaced:
                                            // the account keeps its post under the new label.
                                            bool isChosen = workAccount.displayContentList[i].Equals(workAccount.displayContent);
                                            workAccount.displayContentList[i] = postIdx + " : " + postTitle;
                                            if (isChosen) workAccount.displayContent = workAccount.displayContentList[i];
                                        }
                                    }
                                }
                            }

                            // The JSON is written only after the in-memory post and labels are
                            // updated. If no post has the edit tick, nothing is saved, yet the
                            // window still closes.
                            PostJsonEdit(post);
                            break;
                        }
                    }
                }
                else
                {
                    //문서 추가 부분
                    Module_Main.ShowQuestionBox("", "등록문서를 추가하시겠습니까?");

                    if (!Module_Main.IsYesNo) return;

                    Models.Post post = new Models.Post();

                    // The tick comes from the current time's Ticks and keys the JSON entry. The
                    // idx is one more than the number of posts; for example, with 4 posts the new
                    // post is "5" and its label is "5 : " plus the title.
                    post.tick = System.DateTime.Now.Ticks.ToString();
                    post.idx = (_postWorkViewModel.postList.Count + 1).ToString();
                    post.postTitle = postTitle;
                    post.postContent = postContent;
                    post.postImageFolderPath = postImagePath;
                    post.postImageList = postImageList;
                    post.postImageCnt = postImageCnt;

                    // The JSON is saved before the lists change. If saving throws, the post never
                    // reaches postList or the labels.
                    PostJsonSave(post);

                    DispatcherService.Invoke(() =>
                    {

                        _postWorkViewModel.postList.Add(post);

                        if (_postWorkViewModel.workList.Count > 0)
                        {
                            foreach (var workAccount in _postWorkViewModel.workList)
                            {
                                workAccount.displayContentList.Add(post.idx + " : " + post.postTitle);
                            }
                        }
                    });
                    
                }
                Module_Main.WindowClose(Module_Main._writeWindow);
            }
            catch(Exception)
            {
                Module_Main.ShowMessageBox("", "문서를 등록 및 수정할 수 없습니다.");

                Module_Main.WindowClose(Module_Main._writeWindow);
            }


        }

    }
}
