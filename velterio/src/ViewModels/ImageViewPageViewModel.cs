using Prism.Navigation;
using velterio.ViewModels.Base;

namespace velterio.ViewModels
{
    /// <summary>The image page shows the image itself (code-behind); its view model gives it back.</summary>
    public class ImageViewPageViewModel : ViewModelBase
    {
        public ImageViewPageViewModel(INavigationService navigationService) : base(navigationService)
        {
        }
    }
}
