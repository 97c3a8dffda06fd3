/*
 * Code-behind for the map picking page. On navigation it points the view model's LoadMapData at
 * this page's map control. The select button sends the centre of the visible region as the chosen
 * position. Other buttons drive the polygon toolbox, and Destroy tears the map down.
 */
using System;
using System.Threading.Tasks;
using Prism.Navigation;
using velterio.Common.UI.Pages;
using velterio.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using alveTo.OfflineMaps;
using alveTo.UI.Controls.Maps;
using Xamarin.Forms.Xaml;

namespace velterio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapPageView : SafeAreaAwarePageBase, IDestructible, INavigationAware
    {
        /// <summary>
        /// Null when the binding context is some other type; the uses of ! below rely on it being a
        /// MapPageViewModel.
        /// </summary>
        private MapPageViewModel? ViewModel => BindingContext as MapPageViewModel;

        //This is needed to cleanup the map memory as doesn't appear to automatically cleanup after when the
        //view is expected to have been popped off the navigation stack.
        public void Destroy()
        {
            map?.Dispose();
            Content = null;
            // Runs GC.Collect on the main thread after a one millisecond delay, after the map has
            // been disposed and Content cleared.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await Task.Delay(millisecondsDelay: 1);
                GC.Collect();
            });
        }

        public MapPageView()
        {
            InitializeComponent();
            BottomView.Padding = new Thickness(5, 0, 5, BottomMargin);
        }

        void btnSelectPosition_Click(object sender, EventArgs e)
        {
            // The chosen coordinate is always the centre of the visible region; without a map or
            // region, an alert is shown instead.
            if (map != null && map.VisibleRegion?.Center != null)
            {
                ViewModel!.SelectPosition(map.VisibleRegion.Center);
            }
            else
            {
                Application.Current.MainPage.DisplayAlert("Error",
                    "Map could not be found. Please refresh this page and check your internet connection", "Okay");
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // The delegate is bound to this page's map instance, so offline map loads from the
            // view model draw on this control.
            ViewModel!.LoadMapData = new Action<SavedMap>(map.LoadMapData);
        }

        /// <summary>
        /// One handler serves three buttons and tells them apart by comparing the sender with each
        /// named button.
        /// </summary>
        void OnButtonClicked(object sender, EventArgs e)
        {
            if(!(sender is Button button))
                return;

            if (button == AddPointButton)
            {
                map.AddPoint();
            }
            else if (button == ClearMapButton)
            {
                // Clearing and closing a polygon both hide the toolbox again; adding a point keeps
                // it open.
                PolygonToolbox.IsVisible = false;
                map.ResetMap(all: true);
            }
            else if (button == ClosePolygonButton)
            {
                PolygonToolbox.IsVisible = false;
                map.ClosePolygon();
            }
        }

        void OnPolygonButtonClicked(object sender, EventArgs e)
        {
            PolygonToolbox.IsVisible = !PolygonToolbox.IsVisible;
        }
    }
}
