/*
 * The view model for a window where the channels of one Kakao work account are checked. The list
 * is built from the Clone of the account's channel list, and Save matches channels back by url.
 * Save copies isChecked to the account's channels, sets workPublicEnabled when any checked channel
 * has an empty url, writes a summary into displayChanel and closes the window. Cancel closes the
 * window only after a yes answer and leaves the account unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using SnsPro.Utils;

namespace SnsPro.ViewModels
{
    public class Win_ChannelListBoxViewModel : ObservableObject
    {
        public KakaoBackPostWorkViewModel _kakaoBackPostWorkViewModel;

        public SnsPro.Models.KakaoWorkAccount workAccount;
        List<Models.Chanel> toChanelList = new List<Models.Chanel>();

        protected ObservableCollection<Models.Chanel> _chanelList = new ObservableCollection<Models.Chanel>();
        public ObservableCollection<Models.Chanel> chanelList
        {
            get { return this._chanelList; }
            set { this._chanelList = value; this.OnPropertyChanged("chanelList"); }
        }

        private string _title = "";
        public string title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged("title");
            }
        }

        /// <summary>
        /// This is bound to the header check box. The command copies its current value onto every
        /// listed channel.
        /// </summary>
        private bool _checkedChanelAll = false;
        public bool checkedChanelAll
        {
            get { return _checkedChanelAll; }
            set
            {
                _checkedChanelAll = value;
                RaisePropertyChanged("checkedChanelAll");
            }
        }
        
        //카카오 포스트을 위한 윈도우 뷰모델 생성자
        public Win_ChannelListBoxViewModel(KakaoBackPostWorkViewModel kakaoView, SnsPro.Models.KakaoWorkAccount _workAccount)
        {
            _kakaoBackPostWorkViewModel = kakaoView;

            this.workAccount = _workAccount;

            Initialize();
        }

        #region --# Command
        ICommand _CheckedChanelAllCommand;
        ICommand _OkCommand;
        ICommand _CancelCommand;

        public ICommand CheckedChanelAllCommand
        {
            get
            {
                if (_CheckedChanelAllCommand == null)
                    _CheckedChanelAllCommand = new RelayCommand(param => ChanelCheckAll());
                return _CheckedChanelAllCommand;
            }
        }

        public ICommand OkCommand
        {
            get
            {
                if (_OkCommand == null)
                    _OkCommand = new RelayCommand(param => Save());
                return _OkCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                if (_CancelCommand == null)
                    _CancelCommand = new RelayCommand(param => Close());
                return _CancelCommand;
            }
        }

        #endregion --# End Command

        //창 초기화
        public void Initialize()
        {
            // The title shows the account id in brackets. The cloned channels are added to the
            // existing bound collection instead of replacing it, so the view's binding stays
            // valid.
            title = "[ " + workAccount.workAccountId + " ] 계정 채널 리스트";

            toChanelList = this.workAccount.workAccountChanelList.ToList().Clone();
            
            foreach (var chanel in toChanelList)
            {
                chanelList.Add(chanel);
            }
        }

        //채널 컨트롤 설정
        public void ChanelCheckAll()
        {
            foreach (var chanel in this.chanelList)
            {
                chanel.isChecked = checkedChanelAll;
            }
        }

        //채널창 저장 이벤트
        public void Save()
        {
            bool hasEmptyUrl = false;

            string chanelName = string.Empty;
            int cntChecked = 0;
            foreach (var chanel in chanelList)
            {
                // Matching is by url, so when two channels share a url, both shown entries update
                // the first one found in the account's list. A channel with no match is skipped.
                var fChanel = this.workAccount.workAccountChanelList.Where(x => x.url.Equals(chanel.url)).FirstOrDefault();
                if (fChanel == null) continue;

                fChanel.isChecked = chanel.isChecked;

                if (fChanel.isChecked)
                {
                    cntChecked++;

                    if (cntChecked == 1)
                    {
                        chanelName = fChanel.name;
                    }

                    if (fChanel.url.Equals(string.Empty))
                    {
                        hasEmptyUrl = true;
                    }
                }
            }

            //url이 0인 채널이 선택됨
            if (hasEmptyUrl)
            {
                workAccount.workPublicEnabled = true;
            }
            else
            {
                workAccount.workPublicEnabled = false;
            }

            // The summary is built the same way as for bands. For example, 2 checked channels with
            // "X" first give "X 외1 개", and none gives the prompt text.
            if (cntChecked == 0)
            {
                workAccount.displayChanel = "채널을 선택해주세요.";
            }
            else
            {
                if (cntChecked > 1)
                {
                    chanelName = chanelName + " 외" + (cntChecked - 1) + " 개";
                }

                workAccount.displayChanel = chanelName;
            }

            //속성 창 닫기
            Module_Main.WindowClose(Module_Main._setChanelListWindow);
        }

        //채널창 취소 이벤트
        public void Close()
        {
            Module_Main.ShowQuestionBox("", "취소하시면 체크된 채널는 저장되지 않습니다. 그래도 취소하시겠습니까?");
            if (Module_Main.IsYesNo)
            {
                Module_Main.WindowClose(Module_Main._setChanelListWindow);
            }
        }




    }
}
