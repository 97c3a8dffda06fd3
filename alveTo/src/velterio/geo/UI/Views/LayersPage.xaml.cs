/*
 * Lets a caller await the editing of map layers. AddLayersAsync creates a static completion source
 * and navigates here with the provider's MapLayers. It then waits until that source completes. The
 * constructor gives the same source to the view model, which is expected to complete it.
 */
using System;
using Prism.Ioc;
using Prism.Navigation;
using alveTo.UI.ViewModels.Maps;
using Xamarin.Forms;
using System.Threading.Tasks;
using Prism;
using Xamarin.Forms.Xaml;

namespace velterio.geo.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LayersPage : ContentPage
    {
        /// <summary>
        /// Set by AddLayersAsync before navigation, so it is already in place when the page
        /// constructor reads it.
        /// </summary>
        private static TaskCompletionSource<bool> _tcs;

        private static readonly INavigationService NavigationService =
            PrismApplicationBase.Current.Container.Resolve<INavigationService>();

        public LayersPage()
        {
            InitializeComponent();

            // The view model is reached only through a BindingContext already set in XAML;
            // otherwise it never gets the completion source.
            if (BindingContext is LayersPageViewModel vm)
            {
                vm.LayersAddedCompletionSource = _tcs;
            }
        }

        public static async Task AddLayersAsync(ILayerDataProvider dataProvider)
        {
            _tcs = new TaskCompletionSource<bool>();
            var p = new NavigationParameters();
            // The layers collection is passed under this key for the view model to pick up.
            p.Add("LayersPageViewModel.Layers", dataProvider.MapLayers);
            await NavigationService.NavigateAsync(nameof(LayersPage), p);
            await _tcs.Task;
        }

        /// <summary>
        /// The device's back goes through the view model too, or AddLayersAsync would never return.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            (BindingContext as LayersPageViewModel)?.BackCommand.Execute(null);
            // Returning true stops the platform from popping the page itself, so leaving is left
            // to BackCommand.
            return true;
        }
    }
}
