/*
 * Backs a map page where the user picks a coordinate. On arrival it turns the other answers into
 * pins and applies the map type that was chosen earlier. It then centres the map and fills the
 * address label. Picking a position moves the current pin and updates the coordinate label, then
 * fetches the address in the background. When the user leaves with back navigation, the result is
 * sent through MessagingCenter under the answer id. Offline maps are drawn only through the
 * LoadMapData delegate that the view assigns, and map type changes come from the map selector.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Navigation;
using velterio.Common.UI.Services;
using velterio.Services.Location;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using alveTo;
using alveTo.Mappers;
using alveTo.Models;
using alveTo.OfflineMaps;
using alveTo.UI.Controls.Maps.LayeredMap;
using alveTo.UI.MapSelector;
using alveTo.UI.ViewModels;
using alveTo.UI.ViewModels.Maps;
using MapType = Xamarin.Forms.GoogleMaps.MapType;

namespace velterio.ViewModels
{
    /// <summary>
    /// Holds the coordinate text and address that SendDataBack sends to whoever listens on the
    /// answer's key.
    /// </summary>
    public class MapData
    {
        public MapData(string geo, string address)
        {
            Geo = geo;
            Address = address;
        }

        public string Geo { get; set; }

        public string Address { get; set; }

        /// <summary>
        /// Shared instance with empty strings, sent when no position was picked during this visit
        /// to the page.
        /// </summary>
        public static MapData None = new MapData("", "");
    }

    /// <summary>
    /// Read from the "navdata" navigation parameter; OnNavigatedTo throws if that parameter is
    /// missing or of another type.
    /// </summary>
    public class MapNavigationData
    {
        /// <summary>
        /// Converted to a string, it becomes the MessagingCenter key for the reply.
        /// </summary>
        public int AnswerId { get; set; }
        public string CurrentGeo { get; set; }
        public String CurrentAddress { get; set; }

        /// <summary>
        /// Each entry whose geo string parses becomes a place pin labelled with its address;
        /// entries that fail to parse are dropped.
        /// </summary>
        public List<(string geo, string address)> OtherAnswers { get; set; } =
            new List<(string geo, string address)>();

        /// <summary>
        /// Defaults to Stream.Null rather than null.
        /// </summary>
        public Stream LayerData { get; set; } = Stream.Null;
    }

    public class MapPageViewModel : ViewModelBase, ILayerDataProvider
    {
        private readonly ILastKnownGeo _lastKnownGeo;
        private readonly IGeoAddressConverter _geoAddressConverter;

        private readonly List<PolygonData> _polygonPins = new List<PolygonData>();
        /// <summary>
        /// LayersPage reads this collection when this view model is passed to it as an
        /// ILayerDataProvider.
        /// </summary>
        private readonly ObservableCollection<MapLayer> _mapLayers = new ObservableCollection<MapLayer>();

        /// <summary>
        /// Assigned by MapPageView on navigation; SetMapTypeAsync invokes it null-safely, so no
        /// offline map is drawn while it is unset.
        /// </summary>
        public Action<SavedMap> LoadMapData;

        public ObservableCollection<MapLayer> MapLayers => _mapLayers;
        public List<PolygonData> PolygonPins => _polygonPins;

        /// <summary>
        /// A new Command is created on each read of this property.
        /// </summary>
        public ICommand ChooseMapTypeCommand => new Command(OnSelectMapType);

        private readonly IMapSelector _mapSelector;
        private readonly IOfflineMapRepository _mapRepository;
        private MapType _mapType;
        /// <summary>
        /// Empty until OnNavigatedTo sets it to the answer id.
        /// </summary>
        private string MessageCenterKey { get; set; } = "";
        private Stream _layerDataStream;

        public MapPageViewModel(
            INavigationService navigationService,
            ILastKnownGeo lastKnownGeo,
            IGeoAddressConverter geoAddressConverter,
            IMapSelector mapSelector,
            GlobalUIInfoFacade globalUIInfo,
            IOfflineMapRepository mapRepository) : base(navigationService, globalUIInfo)
        {
            _lastKnownGeo = lastKnownGeo;
            _geoAddressConverter = geoAddressConverter;
            _mapSelector = mapSelector;
            _mapRepository = mapRepository;
        }

        public bool HasPolygonSupport => false;

        private string _selectedPositionLabel = "<-- use this button to select coordinates";
        private string _addressLabel = string.Empty;
        private List<Pin> _pinList;
        private Pin _selectedPin;
        public string SelectedPositionLabelText
        {
            get => _selectedPositionLabel;
            set => SetProperty(ref _selectedPositionLabel, value);
        }

        public string AddressLabel
        {
            get => _addressLabel;
            set => SetProperty(ref _addressLabel, value);
        }

        private Position _selectedPosition = new Position(0, 0);
        private Position _mapCenter = new Position(0, 0);
        private Distance _mapRadius = Distance.FromKilometers(1000);

        public List<Pin> PinList
        {
            get => _pinList;
            set => SetProperty(ref _pinList, value);
        }

        public Pin CurrentPin
        {
            get => _selectedPin;
            set
            {
                // The selected position follows the pin only when the pin actually changes, and
                // that in turn refreshes the coordinate label.
                if (SetProperty(ref _selectedPin, value))
                {
                    SelectedPosition = CurrentPin.Position;
                }
            }
        }

        public Position SelectedPosition
        {
            get => _selectedPosition;
            set
            {
                if (SetProperty(ref _selectedPosition, value))
                {
                    // SendDataBack returns this label text as the geo value, so the reply carries
                    // the formatted string rather than a Position.
                    SelectedPositionLabelText = SelectedPosition.ToStringCompanyFormat();
                }
            }
        }
        
        public Position MapCenter
        {
            get => _mapCenter;
            set => SetProperty(ref _mapCenter, value);
        }

        public Distance MapRadius
        {
            get => _mapRadius;
            set => SetProperty(ref _mapRadius, value);
        }

        public MapType SelectedMapType
        {
            get => _mapType;
            set => SetProperty(ref _mapType, value);
        }

        private string _mapTypeButtonText = "Street";

        public string MapTypeButtonText
        {
            get => _mapTypeButtonText;
            set => SetProperty(ref _mapTypeButtonText, value);
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            // With no parameters the method returns at once, so base.OnNavigatedTo is not called
            // either.
            if (!parameters.Any()) return;

            MessagingCenter.Unsubscribe<OfflineMapViewModel, SavedMap>(this, OfflineMapViewModel.MessageCentreSubscribeString);
            if (!(parameters["navdata"] is MapNavigationData navigationData))
                throw new ArgumentNullException();
            
            _layerDataStream = navigationData.LayerData;

            // Each geo string is parsed twice: once to filter it and once to take its value.
            PinList = navigationData.OtherAnswers
                .Where(other => other.geo.ToGoogleMapsPosition().IsSuccess).Select(other =>
                    new Pin() {Label = other.address, Position = other.geo.ToGoogleMapsPosition().Value, Type = PinType.Place})
                .ToList();

            var preSelectedMap = _mapSelector.GetPreSelection();
            MapTypeButtonText = preSelectedMap.MapTypeDisplayText;
            // With withDelay set, an offline map waits half a second before loading, and a stored
            // map that cannot be found does not reset the selector.
            await SetMapTypeAsync(preSelectedMap, withDelay: true);

            // True unless the pre-selection is an offline map with a name. Only then does this
            // method set the centre and radius, so a named offline map keeps its own view.
            var isEmptySelection = (!(preSelectedMap is SelectedOfflineMap off)) || string.IsNullOrEmpty(off.MapName);

            MessageCenterKey = navigationData.AnswerId.ToString();
            var geotry = navigationData.CurrentGeo.ToGoogleMapsPosition();

            // Centring falls through three cases: a parsed current geo gives 0.2 km around it, a
            // known last location gives 0.4 km, and otherwise the map shows 1500 km around a fixed
            // position.
            if (geotry.IsSuccess)
            {
                var currentPosition = geotry.Value;
                // Setting the pin here leaves _positionChanged false, so leaving without a new
                // pick sends MapData.None even when a geo was passed in.
                CurrentPin = new Pin
                {
                    Label = "Selected Position",
                    Position = currentPosition, Type = PinType.Place
                };
                
                if (isEmptySelection)
                {
                    MapRadius = Distance.FromKilometers(0.2);
                    MapCenter = CurrentPin.Position;
                }

                // An address supplied by the caller is kept as it is; reverse geocoding runs only
                // when none was supplied.
                if (!string.IsNullOrWhiteSpace(navigationData.CurrentAddress))
                {
                    AddressLabel = navigationData.CurrentAddress;
                }
                else
                {
                    SetAddress(currentPosition);
                }
            }
            else if (_lastKnownGeo.LastKnownGeo != Geolocation.Unknown)
            {
                if (isEmptySelection)
                {
                    MapRadius = Distance.FromKilometers(0.4);
                    MapCenter = _lastKnownGeo.LastKnownGeo.ToGoogleMapsPosition();
                }
                
            }
            else
            {
                if (isEmptySelection)
                {
                    MapRadius = Distance.FromKilometers(1500);
                    MapCenter = new Position(-23.698, 133.8807);
                }
                
            }
            
            _layerDataStream = navigationData.LayerData;
            base.OnNavigatedTo(parameters);
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Only back navigation sends a result; other ways of leaving the page send nothing.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
                SendDataBack();

            base.OnNavigatedFrom(parameters);
        }

        public void SelectPosition(Position coordinate)
        {
            var selectedPin = new Pin
            {
                Type = PinType.Place,
                Position = coordinate,
                Label = "Selected Location"
            };
            
            CurrentPin = selectedPin;
            // Marks that the user made a pick, which makes SendDataBack return the label values
            // instead of MapData.None.
            _positionChanged = true;
            SetAddress(coordinate);
        }

        public void SendDataBack()
        {
            var data = _positionChanged
                ? new MapData(SelectedPositionLabelText, AddressLabel)
                : MapData.None;

            // Send the value back
            MessagingCenter.Send(this, MessageCenterKey, data);
        }

        /// <summary>
        /// Each call takes a new request number, and only the newest request may write the label.
        /// If picks A then B are made and A's lookup finishes last, A carries 1 while the counter
        /// is 2, so A's address is discarded. A failed lookup leaves the label unchanged.
        /// </summary>
        private async void SetAddress(Position p)
        {
            var request = ++_addressRequestId;
            await Task.Run(async () =>
            {
                var getAddress =
                    await _geoAddressConverter.GetAddressFromPosition(
                        alveTo.Mappers.GeolocationExtensions.ToGeolocation(p));
                if (getAddress.IsFailure) return;

                var address = getAddress.Value;
                var addressBits = address.Split('\n');
                // An address is cut to its first two lines, so "a\nb\nc" becomes "a\nb".
                if (addressBits.Length > 2)
                {
                    address = addressBits[0] + "\n" + addressBits[1];
                }

                // AddressLabel is a bound property, so it is written on the main thread rather
                // than on the Task.Run thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (request == _addressRequestId)
                        AddressLabel = address;
                });
            });
        }

        bool _isOffline;
        private bool _positionChanged;
        private int _addressRequestId;

        public bool IsOffline
        {
            get => _isOffline;
            // Raises PropertyChanged even when the value does not change.
            set
            {
                _isOffline = value;
                RaisePropertyChanged(nameof(IsOffline));
            }
        }

        /// <summary>
        /// A named offline map loads its stored header through LoadMapData. An offline map with no
        /// name, or a layers map, only updates the button text. Any other selection switches to an
        /// online map type, which is Street when none is given. A null selection changes nothing.
        /// </summary>
        async Task SetMapTypeAsync(SelectedMap selectedMap, bool withDelay = false)
        {
            if (selectedMap == null)
                return;

            MapTypeButtonText = selectedMap.MapTypeDisplayText;

            switch (selectedMap)
            {
                case SelectedOfflineMap offlineMap when !string.IsNullOrEmpty(offlineMap.MapName):
                {
                    IsOffline = true;
                    var mapHeader = _mapRepository.GetFullMap(offlineMap.MapName);
                    // When the stored map is missing outside the initial load, the selector is
                    // reset and the method returns with IsOffline still true.
                    if (mapHeader == null && withDelay == false)
                    {
                        _mapSelector.ResetToDefault();
                        return;
                    }

                    if(withDelay)
                        await Task.Delay(TimeSpan.FromSeconds(0.5));
                    
                    LoadMapData?.Invoke(mapHeader);
                    IsOffline = true;
                    MapTypeButtonText = offlineMap.MapTypeDisplayText;
                    break;
                }
                case SelectedOfflineMap _:
                    break;
                case SelectedLayersMap _:
                    break;
                default:
                    SelectedMapType = selectedMap.MapType ?? MapType.Street;
                    IsOffline = false;
                    break;
            }
        }

        private async void OnSelectMapType()
        {
            var result = await _mapSelector.SelectMapTypeAsync(layerDataProvider: this);
            // A null result leaves the current map type as it is.
            if (result!=null)
            {
                await SetMapTypeAsync(result);
            }
        }
    }
}
