/*
 * A map control lets the user trace a polygon from points. Each point is a draggable pin keyed by
 * a Guid, and consecutive pins are joined by red lines. Points arrive in two ways: by binding a
 * PolygonPins list, which is rebuilt on the main thread after a one-second debounce, or through
 * AddPoint, which drops a pin at the visible center. A new point near an existing one closes the
 * shape instead of being added. Tapping a pin removes it from both the pin dictionary and the
 * bound list. Dragging a pin redraws the lines and restores the closing segment.
 */
namespace alveTo.UI.Controls.Maps
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using velterio.Common.Extensions;
    using alveTo.Extensions;
    using alveTo.Geofencing;
    using alveTo.Models;
    using alveTo.Mappers;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.GoogleMaps;
    using Geolocation = alveTo.Geolocation;

    public class TappableOfflineMap : OfflineMap
    {
        #region Constants
        /// <summary>
        /// This is multiplied by the zoom levels left below MaxZoom to give the snap distance in
        /// CloseEnough. For example, MaxZoom 21 at zoom 15 gives 60, in whatever unit
        /// DistanceBetween returns.
        /// </summary>
        private const int ClosePinsFactor = 10;
        #endregion

        #region Fields
        /// <summary>
        /// ClosePolygon sets this flag and ResetMap clears it. Because every DrawPolygon call goes
        /// through ResetMap, redrawing also clears it.
        /// </summary>
        private bool _isClosed;
        private IList<PolygonData> _polygonPins;

        /// <summary>
        /// The key is the same Guid stored in each pin's Tag and in PolygonData.Key, so a tapped
        /// pin can be traced back to its list entry. The drawing order follows this dictionary's
        /// enumeration.
        /// </summary>
        private readonly Dictionary<Guid, Pin> _pins = new Dictionary<Guid, Pin>();
        private readonly Lazy<IGeofencing> _geoFencing = new Lazy<IGeofencing>(() => new GeofencingService());
        private readonly BitmapDescriptor _pointIcon = BitmapDescriptorFactory.FromBundle("map_polygon_point.png");

        /// <summary>
        /// This belongs to the most recent debounced rebuild. Each new list cancels the previous
        /// one.
        /// </summary>
        private CancellationTokenSource _cancelPopulatePinsTokenSource;
        #endregion

        #region Bindable Properties
        public static readonly BindableProperty PolygonPinsProperty = BindableProperty.Create(
            nameof(PolygonPins),
            typeof(IList<PolygonData>),
            typeof(TappableOfflineMap),
            null,
            BindingMode.TwoWay,
            propertyChanged: OnPolygonPinsChanged
        );

        /// <summary>
        /// The callback copies the bound value into the CLR property, whose setter does the work. A
        /// null value is ignored, so the previous list stays.
        /// </summary>
        private static void OnPolygonPinsChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (newvalue is IList<PolygonData> pins &&
                bindable is TappableOfflineMap map)
            {
                map.PolygonPins = pins;
            }
        }
        #endregion


        #region Constructor
        public TappableOfflineMap() : base()
        {
            PinClicked += OnMapPinClicked;
        }
        #endregion

        #region Properties
        public IList<PolygonData> PolygonPins
        {
            get => _polygonPins;
            set
            {
                if (!Equals(_polygonPins, value)) 
                {
                    // A different list instance holding equal elements in the same order is
                    // treated as unchanged.
                    if (_polygonPins?.SequenceEqual(value) ?? false)
                        return;

                    _polygonPins = value;
                    _cancelPopulatePinsTokenSource?.Cancel();
                    var tokenSource = new CancellationTokenSource();
                    _cancelPopulatePinsTokenSource = tokenSource;
                    Task.Run(async () =>
                    {
                        // The one-second delay lets rapid list changes settle; each task checks
                        // its own token source afterwards, which a later change cancels.
                        await Task.Delay(TimeSpan.FromSeconds(1));

                        // This reads the field, not the captured value, so it sees whichever list
                        // is current after the delay. A null or empty list leaves the existing
                        // pins as they are.
                        if (_polygonPins == null || !_polygonPins.Any())
                            return;

                        if (tokenSource.IsCancellationRequested)
                            return;

                        // The pins and the map's shape collections are touched here, so the
                        // rebuild is marshalled to the main thread.
                        await MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            PopulatePins();
                            DrawPolygon();
                        });
                    });
                }
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// This needs at least two pins and an open shape. It adds a 1.5-width segment from the
        /// last pin back to the first. That segment lives in Polylines, so the next redraw removes
        /// it.
        /// </summary>
        public void ClosePolygon()
        {
            if (_pins.Count < 2 || _isClosed)
                return;

            var firstPin = _pins.Values.FirstOrDefault();
            var lastPin = _pins.Values.LastOrDefault();

            if (firstPin != default && lastPin != default)
            {
                Polylines.Add(new Polyline()
                {
                    StrokeColor = Color.Red,
                    StrokeWidth = 1.5f,
                    Positions = { lastPin.Position, firstPin.Position }
                });

                _isClosed = true;
            }
        }

        /// <summary>
        /// Without all, the point dictionary survives, so DrawPolygon can draw everything again
        /// from it.
        /// </summary>
        public void ResetMap(bool all = false)
        {
            if (all)
                _pins.Clear();

            Pins.Clear();
            Polygons.Clear();
            Polylines.Clear();

            _isClosed = false;
        }

        public void AddPoint()
        {
            // Nothing is added while the visible region is still unknown.
            var pos = VisibleRegion?.Center;
            if (!pos.HasValue)
                return;

            // The pin is added before the list entry; if it closes the shape instead, no list
            // entry is added.
            var location = pos.Value.ToGeolocation();
            var key = Guid.NewGuid();
            AddPin(key, pos.Value.ToGeolocation(), true);
            if (_pins.ContainsKey(key))
                PolygonPins.Add(new PolygonData(location, key));
        }

        /// <summary>
        /// Detaching from the parent cancels any pending rebuild, so the delayed task returns
        /// without drawing.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (Parent == null)
            {
                _cancelPopulatePinsTokenSource?.Cancel();
            }
        }
        #endregion

        #region Dispose method
        /// <summary>
        /// Handlers are removed from every pin first. ResetMap runs without all, so it clears only
        /// what is drawn.
        /// </summary>
        protected override void DisposeInternal()
        {
            foreach (var pin in _pins)
            {
                pin.Value.PropertyChanged -= OnPinPropertyChanged;
            }

            ResetMap();

            PinClicked -= OnMapPinClicked;

            base.DisposeInternal();
        }

        /// <summary>
        /// Old pins are unsubscribed before the clear so they can no longer trigger redraws. AddPin
        /// runs without checkClose, so points from the list are never merged. Each AddPin redraws,
        /// so n entries cause n redraws.
        /// </summary>
        private void PopulatePins()
        {
            if (PolygonPins == null) return;
            foreach (var pin in _pins.Values)
                pin.PropertyChanged -= OnPinPropertyChanged;
            _pins.Clear();
            foreach (var pos in PolygonPins)
            {
                AddPin(pos.Key, pos.Location);
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// The threshold shrinks as the camera zooms in and reaches zero at MaxZoom, where no point
        /// counts as close.
        /// </summary>
        private bool CloseEnough(Geolocation pos, Geolocation pos2)
        {
            if (pos == null || pos2 == null)
                return false;

            var geoPos = pos;
            var geoPos2 = pos2;

            var distance = _geoFencing.Value.DistanceBetween(geoPos, geoPos2);

            var closeEnough = (MaxZoom - CameraPosition.Zoom) * ClosePinsFactor;

            return distance < closeEnough;
        }

        private void OnMapPinClicked(object sender, PinClickedEventArgs e)
        {
            if (!(e.Pin.Tag is Guid pinKey))
                return;

            if (!_pins.ContainsKey(pinKey))
                return;

            _pins.Remove(pinKey);
            // The remaining entries are re-added into an emptied dictionary. This keeps the
            // enumeration order that drawing relies on in step with the order the pins were added.
            var remaining = _pins.ToList();
            _pins.Clear();
            foreach (var entry in remaining)
                _pins.Add(entry.Key, entry.Value);

            // The matching entry is also removed from the bound list, so both sources stay in
            // agreement.
            var data = PolygonPins.FirstOrDefault(x => x.Key == pinKey);
            if (data != null)
                PolygonPins.Remove(data);

            // The redraw drops the closing segment and resets _isClosed.
            DrawPolygon();
        }

        /// <summary>
        /// The map is cleared first. A single point is shown as a lone pin. Otherwise each pin is
        /// added with a 1-width line from the pin before it. The closing segment is not drawn here,
        /// so callers must reapply it with ClosePolygon.
        /// </summary>
        private void DrawPolygon()
        {
            ResetMap();
            
            if (_pins.Count == 0)
            {
                return;
            }

            if (_pins.Count < 2)
            {
                Pins.Add(_pins.Values.FirstOrDefault());
                return;
            }

            var firstPin = _pins.ElementAtOrDefault(0);

            if (firstPin.IsDefault())
            {
                return;
            }

            Pins.Add(firstPin.Value);

            // Connect the previous pin to the current pin
            for (var i = 1; i < _pins.Count; i++)
            {
                var currentPin = _pins.ElementAtOrDefault(i);

                if (!currentPin.IsDefault())
                {
                    Pins.Add(currentPin.Value);
                }

                var prevPin = _pins.ElementAtOrDefault(i - 1);

                if (!currentPin.IsDefault() && !prevPin.IsDefault())
                {
                    Polylines.Add(new Polyline()
                    {
                        StrokeColor = Color.Red,
                        StrokeWidth = 1f,
                        Positions = { prevPin.Value.Position, currentPin.Value.Position }
                    });
                }
            }
        }

        /// <summary>
        /// Dragging a pin changes its Position. The closed state is saved before the redraw,
        /// because DrawPolygon clears it.
        /// </summary>
        private void OnPinPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName != Pin.PositionProperty.PropertyName)
                return;

            var isClose = _isClosed;
            DrawPolygon();

            if (isClose)
                ClosePolygon();
        }

        private void AddPin(Guid? key = null, Geolocation geolocation = null, bool checkClose = false)
        {
            if (!key.HasValue || geolocation == null)
                return;

            // Only AddPoint passes checkClose. A location within snap distance of any pin closes
            // the shape and adds nothing. With only one pin nearby, ClosePolygon does nothing, so
            // the point is simply dropped.
            if (checkClose && _pins.Any(x => CloseEnough(geolocation, x.Value.Position.ToGeolocation())))
            {
                ClosePolygon();
                return;
            }

            var pin = new Pin
            {
                Position = new Position(geolocation.Latitude, geolocation.Longitude),
                Label = "point",
                Icon = _pointIcon,
                Anchor = new Point(0.5, 0.5),
                Transparency = 0.2f,
                Flat = true,
                Type = PinType.Generic,
                ZIndex = 5,
                IsDraggable = true,
                Tag = key
            };

            // This subscription lets drags trigger a redraw.
            pin.PropertyChanged += OnPinPropertyChanged;

            // Dictionary.Add throws on a key that is already present, so keys in the bound list
            // must be unique.
            _pins.Add(key.Value, pin);
            DrawPolygon();
        }
        #endregion
    }
}
