// Stand-in for Xamarin.Forms.GoogleMaps.Map and the small types that hang off it (UiSettings,
// CameraPosition, MapRegion, PinClickedEventArgs). The map is a plain Forms View: its collections
// hold what the app puts on the map, MoveToRegion sets the region and camera that a renderer would
// show, and SendPinClicked lets whatever plays the renderer report a tapped pin.
using System;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.GoogleMaps
{
    public class Map : View
    {
        // Google Maps' tiles are 256 points wide at zoom 0, and its deepest zoom is 21.
        private const double TileSize = 256;
        private const double GreatestZoom = 21;
        // Web Mercator stops at this latitude; the whole world is shown between ±85.0511°.
        private const double MercatorLimit = 85.05112878;

        public static readonly BindableProperty MapTypeProperty =
            BindableProperty.Create(nameof(MapType), typeof(MapType), typeof(Map), MapType.Street);

        public Map()
        {
            // An unmoved map looks at the whole world from zoom 0, as a fresh map view does.
            SetRegion(new MapSpan(new Position(0, 0), 2 * MercatorLimit, 360));
        }

        public ObservableCollection<Pin> Pins { get; } = new ObservableCollection<Pin>();

        public ObservableCollection<Polygon> Polygons { get; } = new ObservableCollection<Polygon>();

        public ObservableCollection<Polyline> Polylines { get; } = new ObservableCollection<Polyline>();

        public ObservableCollection<GroundOverlay> GroundOverlays { get; } = new ObservableCollection<GroundOverlay>();

        public UiSettings UiSettings { get; } = new UiSettings();

        public MapType MapType
        {
            get => (MapType)GetValue(MapTypeProperty);
            set => SetValue(MapTypeProperty, value);
        }

        /// <summary>The span last moved to (the whole world until the first move).</summary>
        public MapSpan VisibleRegion { get; private set; }

        /// <summary>The four corners of VisibleRegion; with no tilt or bearing "near" is south.</summary>
        public MapRegion Region { get; private set; }

        public CameraPosition CameraPosition { get; private set; }

        public event EventHandler<PinClickedEventArgs> PinClicked;

        /// <summary>No renderer runs here, so there is nothing to animate: the move is immediate.</summary>
        public void MoveToRegion(MapSpan mapSpan, bool animate = true)
        {
            if (mapSpan == null)
            {
                throw new ArgumentNullException(nameof(mapSpan));
            }

            SetRegion(mapSpan);
            OnPropertyChanged(nameof(VisibleRegion));
            OnPropertyChanged(nameof(Region));
            OnPropertyChanged(nameof(CameraPosition));
        }

        /// <summary>Called by whatever plays the renderer when the user taps a pin.</summary>
        public void SendPinClicked(Pin pin)
        {
            PinClicked?.Invoke(this, new PinClickedEventArgs(pin));
        }

        private void SetRegion(MapSpan span)
        {
            var south = span.Center.Latitude - span.LatitudeDegrees / 2;
            var north = span.Center.Latitude + span.LatitudeDegrees / 2;
            var west = -180.0;
            var east = 180.0;
            if (span.LongitudeDegrees < 360)
            {
                west = Position.WrapLongitude(span.Center.Longitude - span.LongitudeDegrees / 2);
                east = Position.WrapLongitude(span.Center.Longitude + span.LongitudeDegrees / 2);
            }

            VisibleRegion = span;
            Region = new MapRegion(
                nearLeft: new Position(south, west),
                nearRight: new Position(south, east),
                farLeft: new Position(north, west),
                farRight: new Position(north, east));
            CameraPosition = new CameraPosition(ZoomToFit(south, north, span.LongitudeDegrees));
        }

        /// <summary>
        /// The greatest zoom at which the span fits the view: at zoom z the world is 256·2^z points
        /// wide, in Web Mercator. Before layout (no Width or Height) the view counts as one tile.
        /// </summary>
        private double ZoomToFit(double south, double north, double longitudeDegrees)
        {
            var width = Width > 0 ? Width : TileSize;
            var height = Height > 0 ? Height : TileSize;

            var worldFractionX = longitudeDegrees / 360;
            var worldFractionY = Math.Abs(MercatorY(north) - MercatorY(south));

            var zoomX = worldFractionX > 0 ? Math.Log(width / (TileSize * worldFractionX), 2) : GreatestZoom;
            var zoomY = worldFractionY > 0 ? Math.Log(height / (TileSize * worldFractionY), 2) : GreatestZoom;

            return Math.Max(0, Math.Min(GreatestZoom, Math.Min(zoomX, zoomY)));
        }

        /// <summary>Web Mercator y of a latitude as a fraction of the world's height (0 north, 1 south).</summary>
        private static double MercatorY(double latitude)
        {
            var clamped = Math.Max(-MercatorLimit, Math.Min(MercatorLimit, latitude));
            var radians = clamped * Math.PI / 180;
            return (1 - Math.Log(Math.Tan(radians) + 1 / Math.Cos(radians)) / Math.PI) / 2;
        }
    }

    public sealed class UiSettings
    {
        public bool MyLocationButtonEnabled { get; set; }
    }

    public sealed class CameraPosition
    {
        public CameraPosition(double zoom) => Zoom = zoom;

        public double Zoom { get; }
    }

    public sealed class MapRegion
    {
        public MapRegion(Position nearLeft, Position nearRight, Position farLeft, Position farRight)
        {
            NearLeft = nearLeft;
            NearRight = nearRight;
            FarLeft = farLeft;
            FarRight = farRight;
        }

        public Position NearLeft { get; }

        public Position NearRight { get; }

        public Position FarLeft { get; }

        public Position FarRight { get; }
    }

    public sealed class PinClickedEventArgs : EventArgs
    {
        public PinClickedEventArgs(Pin pin) => Pin = pin;

        public Pin Pin { get; }
    }
}
