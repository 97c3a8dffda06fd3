/*
 * Page where the user saves an offline map. On navigation it gives the view model a delegate that
 * reads the map's region and camera position at the moment it is called. The view model therefore
 * gets live values rather than those from page load.
 */
using Prism.Navigation;
using velterio.Common.UI.Pages;
using Xamarin.Forms;
using velterio.ViewModels;
using Xamarin.Forms.Xaml;

namespace velterio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SaveMapView : SafeAreaAwarePageBase, INavigationAware
    {
        private SaveOfflineMapViewModel? ViewModel => BindingContext as SaveOfflineMapViewModel;

        public SaveMapView()
        {
            InitializeComponent();
            BottomView.Padding = new Thickness(5, 0, 5, BottomMargin);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // The lambda captures the map control, not its values, so each call returns the
            // current view.
            ViewModel!.GetMapInfo = () => (map.Region, map.CameraPosition);
        }

        public void OnNavigatingTo(INavigationParameters parameters)
        {
        }
    }
}
