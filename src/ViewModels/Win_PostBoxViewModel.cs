/*
 * Hosts the editor page of the post window and chooses between a new post and editing an existing
 * one by the constructor used. In both cases the page is a WriteSettingViewModel, which is kept in
 * its own field and also exposed as writeViewModel for the view.
 */
namespace SnsPro.ViewModels
{
    public class Win_PostBoxViewModel : ObservableObject
    {
        public BandPostWorkViewModel _postWorkViewModel;
        private IPageViewModel _writeViewModel;
        public IPageViewModel writeViewModel
        {
            get
            {
                return _writeViewModel;
            }
            set
            {
                // Change notification is raised only when a different page instance is assigned.
                if (_writeViewModel != value)
                {
                    _writeViewModel = value;
                    OnPropertyChanged("writeViewModel");
                }
            }
        }
        
        public WriteSettingViewModel _writeSettingViewModel = null;

        //일반 글을 위한 윈도우 뷰모델 생성자
        public Win_PostBoxViewModel(BandPostWorkViewModel postWorkViewModel)
        {
            _postWorkViewModel = postWorkViewModel;


            _writeSettingViewModel = new WriteSettingViewModel(_postWorkViewModel);
            this.writeViewModel = _writeSettingViewModel;
        }


        //등록문서 수정을 위한 윈도우 뷰모델 생성자
        public Win_PostBoxViewModel(BandPostWorkViewModel postWorkViewModel, Models.Post post)
        {
            _postWorkViewModel = postWorkViewModel;
            
            _writeSettingViewModel = new WriteSettingViewModel(postWorkViewModel, post);
            this.writeViewModel = _writeSettingViewModel;
        }

       

    }
}
