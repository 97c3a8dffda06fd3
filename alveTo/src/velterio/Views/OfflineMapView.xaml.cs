/*
 * Lets a caller await the name of an offline map the user picks. GetOfflineMapNameAsync stores a
 * new completion source in a static field, navigates to this page and waits on that source. A
 * selection, the page's back button or the device's back completes it, and an empty string means
 * no map was chosen. Because TrySetResult is used, only the first of these outcomes counts.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Prism;
using Prism.Ioc;
using Prism.Navigation;
using velterio.Common.UI.Pages;
using Xamarin.Forms;
using velterio.ViewModels;
using Xamarin.Forms.Xaml;

namespace velterio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfflineMapView : SafeAreaAwarePageBase
    {
        /// <summary>
        /// Static, and replaced by every call to GetOfflineMapNameAsync; the handlers always
        /// complete the latest one.
        /// </summary>
        private static TaskCompletionSource<string> _mapSelectedCompletionSource;
        private static readonly INavigationService NavigationService = PrismApplicationBase.Current.Container.Resolve<INavigationService>();

        public OfflineMapView()
        {
            InitializeComponent();
            BottomView.Padding = new Thickness(5, 0, 5, BottomMargin);
        }

        public static async Task<string> GetOfflineMapNameAsync()
        {
            var mapSelectedCompletionSource = new TaskCompletionSource<string>();
            _mapSelectedCompletionSource = mapSelectedCompletionSource;
            // Navigation exceptions are caught and ignored, and the method still waits on the
            // completion source.
            try
            {
                await NavigationService.NavigateAsync(nameof(OfflineMapView));
            }
            catch (Exception)
            {
            }

            return await mapSelectedCompletionSource.Task;
        }

        protected override bool OnBackButtonPressed()
        {
            // Back gives an empty name; TrySetResult ignores this if a map was already picked. The
            // back press itself pops the page, so this does not go back again.
            Task.Run(() => SetResultAsync(string.Empty, goBack: false));
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// The parameter carries whatever name is being returned, a real map name included.
        /// </summary>
        async Task SetResultAsync(string empty, bool goBack = true)
        {
            _mapSelectedCompletionSource.TrySetResult(empty);
            if (goBack)
                await NavigationService.GoBackAsync();
        }

        async void OnMapSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (BindingContext is OfflineMapViewModel vm)
            {
                // The selected index is looked up in FilteredMaps; an index outside the list gives
                // null, which leads to the empty result.
                var selectedItem = vm.FilteredMaps.ElementAtOrDefault(e.SelectedItemIndex);
                if (selectedItem != null)
                {
                    await SetResultAsync(selectedItem.MapName);
                    return;
                }
            }

            await SetResultAsync(string.Empty);
        }

        /// <summary>
        /// The page's back button, which leaves with an empty name as the device's back does.
        /// </summary>
        async void OnBackClicked(object sender, EventArgs e) => await SetResultAsync(string.Empty);
    }
}
