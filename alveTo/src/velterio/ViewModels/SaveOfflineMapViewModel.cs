/*
 * Lets the user pick a map type and save the map area that is currently visible as a named offline
 * map. The page must assign GetMapInfo, which supplies the visible region and camera; saving turns
 * these into lat/long bounds and a whole-number zoom, asks for a name, and downloads the tiles off
 * the UI thread with a progress dialog. On success the SavedMap is stored and the page navigates
 * back; on failure an alert shows the error message.
 */
using Acr.UserDialogs;
using CSharpFunctionalExtensions;
using velterio.AppServices;
using velterio.Common.Progress;
using velterio.Helpers;
using alveTo.UI.ViewModels;
using alveTo.OfflineMaps;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.AppModel;
using Prism.Services;
using velterio.ViewModels;
using Xamarin.Forms;
using Prism.Commands;
using System.Drawing;
using Color = Xamarin.Forms.Color;
using Xamarin.Forms.GoogleMaps;
using Position = Xamarin.Forms.GoogleMaps.Position;
using Prism.Navigation;
using alveTo.UI.MapSelector;
using alveTo.Mappers;
using velterio.Services.Dialog;
using velterio.Common.UI.Services;
using Bounds = alveTo.OfflineMaps.Bounds;
using MapType = Xamarin.Forms.GoogleMaps.MapType;

namespace velterio.ViewModels
{
    public class SaveOfflineMapViewModel : ViewModelBase
    {
        private readonly OfflineMapAppService _offlineMapAppService;
        private readonly IOfflineMapRepository _offlineMapRepository;
        private readonly IDialogService _dialogService;
        private readonly IMapSelector _mapSelector;

        string[] _mapTypeOptions = new string[3] { "Street", "Satellite", "Hybrid" };
        private MapType _mapType = MapType.Street;
        /// <summary>
        /// Must be assigned before saving; DownloadButtonPressed returns without doing anything
        /// while it is null.
        /// </summary>
        public Func<(MapRegion, CameraPosition)> GetMapInfo; // Because the page isn't navigated to with parameters, this is a hacky way to communicate

        public SaveOfflineMapViewModel(OfflineMapAppService offlineMapAppService, IOfflineMapRepository offlineMapRepository, INavigationService navigationService, IDialogService dialogService, GlobalUIInfoFacade globalUIInfo, IMapSelector mapSelector) : base(navigationService, globalUIInfo)
        {
            _offlineMapAppService = offlineMapAppService;
            _offlineMapRepository = offlineMapRepository;
            _dialogService = dialogService;
            _mapSelector = mapSelector;
        }

        /// <summary>
        /// MapTypeButtonText is raised as well because it is derived from this value.
        /// </summary>
        public MapType SelectedMapType
        {
            get => _mapType;
            set
            {
                _mapType = value;
                RaisePropertyChanged(nameof(SelectedMapType));
                RaisePropertyChanged(nameof(MapTypeButtonText));
            }
        }
        public string MapTypeButtonText => SelectedMapType.ToString();

        private void SetMapType(SelectedMap selectedMap)
        {
            // A null choice or an offline-map choice leaves the type unchanged; a null MapType on
            // the choice gives the enum's default value.
            if(selectedMap != null && !(selectedMap is SelectedOfflineMap))
                SelectedMapType = selectedMap.MapType.GetValueOrDefault();
        }


        public ICommand ChooseMapTypeCommand => new Xamarin.Forms.Command(ChangeMapType);

        private async void ChangeMapType()
        {
            SetMapType(await _mapSelector.SelectMapTypeAsync());
        }

        /// <summary>
        /// Taking the min and max over all four corners gives a lat/long box that contains the
        /// whole visible region even when the camera is rotated or tilted. The constructor gets min
        /// latitude, min longitude, max longitude and max latitude in that order, and a camera zoom
        /// of 12.8 is cut down to 12.
        /// </summary>
        private (Bounds, int) GetBoundsAndZoom()
        {
            var (visibleRegion, camera) = GetMapInfo();

            var positions = new[] { visibleRegion.NearLeft, visibleRegion.FarLeft, visibleRegion.NearRight, visibleRegion.FarRight };

            var maxLatitude = positions.Max(x => x.Latitude);
            var minLatitude = positions.Min(x => x.Latitude);
            var maxLongitude = positions.Max(x => x.Longitude);
            var minLongitude = positions.Min(x => x.Longitude);
            var bounds = new Bounds(minLatitude, minLongitude, maxLongitude, maxLatitude);

            var zoom = (int)(camera.Zoom);

            return (bounds, zoom);
        }

        public System.Windows.Input.ICommand SaveMapCommand => new Command(DownloadButtonPressed);

        private async void DownloadButtonPressed()  
        {
            if (GetMapInfo == null)
            {
                return;
            }

            // Bounds and zoom are read before the name prompt, so moving the map while the prompt
            // is open does not change the area saved.
            var (bounds, zoom) = GetBoundsAndZoom();

            var name = await UserDialogs.Instance.PromptAsync("Name the map", placeholder: "");
            if (!name.Ok)
                return;

            // AttemptDownload runs through Task.Run; on success the page navigates back, and on
            // failure the error text is shown in an alert that is not awaited.
            await (await Task.Run(() => AttemptDownload(bounds, zoom, name.Text)))
                .Tap(() => NavigationService.GoBackAsync())
                .TapError(x => 
                {
                    _dialogService.ShowAlertAsync("Download Failed", x, "Okay");
                });
        }



        /// <summary>
        /// The progress dialog starts at 1 percent, and progress reports only change its title, for
        /// example "Downloading Map 40%".
        /// </summary>
        private async Task<Result> AttemptDownload(Bounds bounds, int zoom, string name)
        {
            var progressDialog = UserDialogs.Instance.Progress(new ProgressDialogConfig() { Title = "Downloading Map" });
            progressDialog.PercentComplete = 1;

            var progressTracker = new Progress<ProgressObject>(x => 
            {
                progressDialog.Title = $"Downloading Map {(int)x.AsPercentage()}%";
            });

            // The SavedMap, stamped with the current UTC time, is built and saved only when the
            // download succeeds; a failure skips both steps and is passed on unchanged.
            var result = await _offlineMapAppService
                .DownloadMapTilesAsync(bounds, zoom, _mapType.ToVelterioMapType(), progressTracker)
                .Map(x => new SavedMap(name,
                        _mapType.ToVelterioMapType(),
                        bounds,
                        x.ToList(),
                        zoom,
                        DateTime.UtcNow))
                .Tap(x => 
                {
                    _offlineMapRepository.SaveMap(x);
                });

            // Reached on success and on failure alike, so the dialog is hidden whenever a result
            // comes back.
            progressDialog.Hide();

            return result;
        }
    }
}
