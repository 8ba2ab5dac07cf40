namespace SnsPro.ViewModels
{
    /// <summary>
    /// 화면(페이지)으로 표시되는 뷰모델
    /// </summary>
    public interface IPageViewModel
    {
        string Name { get; }
    }
}
