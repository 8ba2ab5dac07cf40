/*
 * The view model for a window where the bands of one work account are checked or unchecked. The
 * shown list is built from the Clone of the account's band list, so checks made in the window
 * reach the account only through Save. Save matches bands by no, copies their isChecked, and
 * writes a summary into displayBand before closing the window. Cancel closes the window only after
 * a yes answer and leaves the account unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using SnsPro.Utils;

namespace SnsPro.ViewModels
{
    public class Win_BandListBoxViewModel : ObservableObject
    {
        /// <summary>
        /// Exactly one of the next two fields is set, depending on which constructor built the
        /// window. Nothing else in this class reads them.
        /// </summary>
        public BandPostWorkViewModel _postWorkViewModel;
        public BandBackPostWorkViewModel _backPostWorkViewModel;

        public SnsPro.Models.BandWorkAccount workAccount;
        List<Models.Band> toBandList = new List<Models.Band>();

        protected ObservableCollection<Models.Band> _bandList = new ObservableCollection<Models.Band>();
        public ObservableCollection<Models.Band> bandList
        {
            get { return this._bandList; }
            set { this._bandList = value; this.OnPropertyChanged("bandList"); }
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
        /// This is bound to the header check box. The command applies its current value to every
        /// band, so the binding must update it before the command runs.
        /// </summary>
        private bool _checkedBandAll = false;
        public bool checkedBandAll
        {
            get { return _checkedBandAll; }
            set
            {
                _checkedBandAll = value;
                RaisePropertyChanged("checkedBandAll");
            }
        }

        //일반 글을 위한 윈도우 뷰모델 생성자
        public Win_BandListBoxViewModel(BandPostWorkViewModel postView, SnsPro.Models.BandWorkAccount _workAccount)
        {
            _postWorkViewModel = postView;
            this.workAccount = _workAccount;

            Initialize();
        }

        //백그라운드 글을 위한 윈도우 뷰모델 생성자
        public Win_BandListBoxViewModel(BandBackPostWorkViewModel backPostView, SnsPro.Models.BandWorkAccount _workAccount)
        {
            _backPostWorkViewModel = backPostView;
            this.workAccount = _workAccount;

            Initialize();
        }

        #region --# Command
        ICommand _CheckedBandAllCommand;
        ICommand _OkCommand;
        ICommand _CancelCommand;

        public ICommand CheckedBandAllCommand
        {
            get
            {
                if (_CheckedBandAllCommand == null)
                    _CheckedBandAllCommand = new RelayCommand(param => BandCheckAll());
                return _CheckedBandAllCommand;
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
            // The title wraps the account id in brackets before a fixed label. The cloned bands
            // are kept in toBandList and added one by one to the bound collection, so the
            // collection instance stays the same one the view is bound to.
            title = "[ " + workAccount.workAccountId + " ] 계정 밴드 리스트";
            toBandList = this.workAccount.workAccountBandList.ToList().Clone();
            
            foreach (var band in toBandList)
            {
                bandList.Add(band);
            }
        }

        //밴드 컨트롤 설정
        public void BandCheckAll()
        {
            foreach (var band in this.bandList)
            {
                band.isChecked = checkedBandAll;
            }
        }

        //밴드창 취소 이벤트
        public void Close()
        {
            Module_Main.ShowQuestionBox("", "취소하시면 체크된 밴드는 저장되지 않습니다. 그래도 취소하시겠습니까?");
            if (Module_Main.IsYesNo)
            {
                Module_Main.WindowClose(Module_Main._setBandListWindow);
            }
        }

        //밴드창 저장 이벤트
        public void Save()
        {
            string bandName = string.Empty;
            int cntChecked = 0;
            foreach(var band in bandList)
            {
                var fBand = this.workAccount.workAccountBandList.Where(x => x.no.Equals(band.no)).FirstOrDefault();
                if (fBand == null) continue;

                fBand.isChecked = band.isChecked;

                if (fBand.isChecked)
                {
                    cntChecked++;

                    if(cntChecked == 1)
                    {
                        bandName = fBand.name;
                    }
                }
            }

            // The summary is a prompt text when nothing is checked. Otherwise it is the first
            // checked name, plus a count of the rest when there are several. For example, 3
            // checked bands with "A" first give "A 외2 개".
            if(cntChecked == 0)
            {
                workAccount.displayBand = "밴드를 선택해주세요.";
            }
            else
            {
                if (cntChecked > 1)
                {
                    bandName = bandName + " 외" + (cntChecked - 1) + " 개";
                }
                
                workAccount.displayBand = bandName;
            }

            //속성 창 닫기
            Module_Main.WindowClose(Module_Main._setBandListWindow);

        }




    }
}
