using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.UserDialogs;
using alveTo;
using alveTo.OfflineMaps;
using alveTo.UI.Controls.Maps;
using alveTo.UI.MapSelector;
using dalvaNex.OfflineMaps;
using Prism.DryIoc;
using Prism.Ioc;
using Prism.Navigation;
using valmeRa.Network;
using velterio.AppServices;
using velterio.Common.UI.Services;
using velterio.Services.Dialog;
using velterio.Services.Location;
using velterio.Tests.Network;
using velterio.Tests.Persistence;
using velterio.ViewModels;
using velterio.Views;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Internals;
using Xunit;
using static velterio.Tests.Maps.MapTests;

namespace velterio.Tests.Maps
{
    /// <summary>
    /// The map pages built from their XAML and navigated to as the app does, with the offline
    /// maps in a temporary database and the map tiles from the back end's stand-in.
    /// </summary>
    [Collection("server")]
    public class MapPageTests : IDisposable
    {
        private readonly ServerFixture _server;
        private readonly MapApp _app = new MapApp();

        public MapPageTests(ServerFixture server) => _server = server;

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            UserDialogs.Presenter = null;
            _app.Database.Dispose();
        }

        private Page Top => ((NavigationPage)_app.MainPage).CurrentPage;

        private async Task NavigateAsync(string path, INavigationParameters parameters = null)
        {
            var result = await _app.Container.Resolve<INavigationService>().NavigateAsync(path, parameters);
            Assert.True(result.Success, result.Exception?.ToString());
        }

        [Fact]
        public async Task A_new_offline_map_is_saved_from_the_servers_tiles_and_listed()
        {
            await NavigateAsync("/NavigationPage/OfflineMapView");
            var maps = (OfflineMapViewModel)Top.BindingContext;
            maps.NewMapCommand.Execute(null);
            await Until(() => Top is SaveMapView);
            Top.FindByName<CustomMap>("map").MoveToRegion(MapSpan.FromCenterAndRadius(new Position(-33.8568, 151.2153), Distance.FromKilometers(0.02)));
            UserDialogs.Presenter = new NamesTheMap("Harbour");

            ((SaveOfflineMapViewModel)Top.BindingContext).SaveMapCommand.Execute(null);
            await Until(() => Top is OfflineMapView);

            Assert.Equal("Harbour", maps.FilteredMaps.Single().MapName);
            var saved = _app.Container.Resolve<IOfflineMapRepository>().GetFullMap("Harbour");
            Assert.Equal(Enumerable.Range(saved.Zoom - 2, 20 - saved.Zoom + 3), saved.Tiles.Select(x => x.Info.Zoom).Distinct().OrderBy(x => x));
            using var client = new HttpClient();
            foreach (var tile in saved.Tiles)
            {
                Assert.Equal(await client.GetByteArrayAsync($"{_server.Address}/tiles/{tile.Info.Zoom}/{tile.Info.PosX}/{tile.Info.PosY}.png"), tile.Data.ToArray());
            }
        }

        [Fact]
        public async Task The_map_type_chosen_on_the_map_page_is_shown_and_kept_for_next_time()
        {
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (_, sheet) => sheet.SetResult("Satellite"));
            await NavigateAsync("/NavigationPage/MapPageView", new NavigationParameters { { "navdata", new MapNavigationData { CurrentGeo = "-33.8568, 151.2153" } } });
            var viewModel = (MapPageViewModel)Top.BindingContext;
            // As a renderer would, so that the page shows its action sheets.
            _app.MainPage.IsPlatformEnabled = true;

            viewModel.ChooseMapTypeCommand.Execute(null);
            var map = Top.FindByName<TappableOfflineMap>("map");
            await Until(() => map.MapType == Xamarin.Forms.GoogleMaps.MapType.Satellite);

            Assert.Equal("Satellite", viewModel.MapTypeButtonText);
            Assert.Equal(Xamarin.Forms.GoogleMaps.MapType.Satellite, new MapSelector(null).GetPreSelection().MapType);
        }

        /// <summary>
        /// The map pages' registrations of App.RegisterTypes, over a temporary database, with plain
        /// stand-ins for what the platform gives: safe-area insets, the last known position and
        /// the user agent.
        /// </summary>
        private class MapApp : PrismApplication, ISafeAreaInsetProvider, ILastKnownGeo, IUserAgentProvider
        {
            public readonly TempDatabase Database = new TempDatabase();

            public MapApp() : base(null)
            {
            }

            public float TopInset => 0;
            public float BottomInset => 0;
            public Geolocation LastKnownGeo => Geolocation.Unknown;
            public Task<string> GetUserAgentAsync() => Task.FromResult("velterio-tests");

            protected override void RegisterTypes(IContainerRegistry containerRegistry)
            {
                containerRegistry.RegisterInstance<ISafeAreaInsetProvider>(this);
                containerRegistry.RegisterInstance<ILastKnownGeo>(this);
                containerRegistry.RegisterInstance<IUserAgentProvider>(this);
                containerRegistry.RegisterInstance(new GlobalUIInfoFacade(null, null));
                containerRegistry.RegisterInstance<IOfflineMapRepository>(new DomainOfflineMapRepository(new OfflineMapRepository(Database, Database.Locker), new GeoToDatabaseMapper()));
                containerRegistry.Register<IDialogService, DialogService>();
                containerRegistry.Register<IGeoAddressConverter, GeoAddressConverter>();
                containerRegistry.Register<IMapsHttpClientGetter, MapsHttpClientGetter>();
                containerRegistry.Register<OfflineMapAppService>();
                containerRegistry.Register<IMapSelector, MapSelector>();
                containerRegistry.RegisterForNavigation<NavigationPage>();
                containerRegistry.RegisterForNavigation<MapPageView, MapPageViewModel>();
                containerRegistry.RegisterForNavigation<OfflineMapView, OfflineMapViewModel>();
                containerRegistry.RegisterForNavigation<SaveMapView, SaveOfflineMapViewModel>();
            }

            protected override void OnInitialized()
            {
            }
        }

        /// <summary>
        /// The user: names the map when asked and watches the progress.
        /// </summary>
        private class NamesTheMap : IDialogPresenter
        {
            private readonly string _name;

            public NamesTheMap(string name) => _name = name;

            public Task<PromptResult> PromptAsync(PromptConfig config) => Task.FromResult(new PromptResult(true, _name));
            public void ShowProgress(ProgressDialog dialog) { }
            public void UpdateProgress(ProgressDialog dialog) { }
            public void HideProgress(ProgressDialog dialog) { }
            public void ShowLoading() { }
            public void HideLoading() { }
            public void Toast(string message, TimeSpan duration) { }
        }
    }
}
