/*
 * Draws the contents of a KML or KMZ stream onto a Google map as pins, polylines, polygons and
 * ground overlays, and can take them off again. The constructor takes the single slot of a load
 * gate and parses the stream on a background task, which frees the gate when it ends. RenderAsync
 * first waits on that gate, then walks the parsed containers and features away from the UI thread.
 * Each feature's style is found by id, either directly or through a style map, and each geometry
 * is drawn in a task of its own, with map changes queued to the main thread. Every drawn object is
 * recorded so Clear can cancel its pending icon download and remove it from the map.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Prism.Ioc;
using SharpKml.Base;
using SharpKml.Dom;
using SharpKml.Engine;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Internals;
using GroundOverlay = SharpKml.Dom.GroundOverlay;
using Map = Xamarin.Forms.GoogleMaps.Map;
using Placemark = SharpKml.Dom.Placemark;
using Point = SharpKml.Dom.Point;
using Polygon = SharpKml.Dom.Polygon;
using Style = SharpKml.Dom.Style;

namespace alveTo.UI.Controls.Maps.LayeredMap
{
    /// <summary>
    /// Dispose and the finalizer both end in Clear, so releasing the renderer also takes everything
    /// it drew off the map.
    /// </summary>
    public sealed class GeometryRenderer : IGeometryRenderer, IDisposable
    {
        /// <summary>
        /// Held weakly, so the renderer does not keep the map alive; once the map is collected,
        /// every draw method returns early and Clear skips the removal step.
        /// </summary>
        private readonly WeakReference<Map> _mapView;
        /// <summary>
        /// Used as a one-shot gate rather than a lock: the constructor takes its only slot, and
        /// LoadData frees it in a finally block, so EnsureLoaded blocks until parsing has ended,
        /// whether it succeeded or not.
        /// </summary>
        private readonly SemaphoreSlim _loadLock = new SemaphoreSlim(1);
        /// <summary>
        /// Keyed by the pin or overlay whose icon is downloading, so Clear can cancel a download
        /// for an object it is removing; each download also removes its own entry when it ends.
        /// </summary>
        private readonly ConcurrentDictionary<object, CancellationTokenSource> _imageDownloadCancellationTokenSources
            = new ConcurrentDictionary<object, CancellationTokenSource>();
        /// <summary>
        /// Every object handed to the map is recorded here, even one still waiting for its icon, so
        /// Clear can remove it later.
        /// </summary>
        private readonly IList<object> _mapObjects = new List<object>();

        /// <summary>
        /// The HttpClient comes from the Prism container and is only resolved when the first icon
        /// download starts.
        /// </summary>
        private readonly Lazy<HttpClient> _httpClient = new Lazy<HttpClient>(() => Prism.PrismApplicationBase.Current.Container.Resolve<HttpClient>());

        /// <summary>
        /// One token source serves every render until Clear cancels it and puts a new one in its
        /// place, so a later call to RenderAsync draws again.
        /// </summary>
        private CancellationTokenSource _mapRenderTokenSource = new CancellationTokenSource();

        /// <summary>
        /// The three collections below are set by LoadData; they stay null while loading and also
        /// if parsing fails.
        /// </summary>
        private IEnumerable<Kml> _containers;
        private IEnumerable<Style> _styles;
        private IEnumerable<StyleMapCollection> _styledMaps;

        public GeometryRenderer(Map mapView, Stream dataStream)
        {
            _mapView = new WeakReference<Map>(mapView);
            // Taken before LoadData starts, so a RenderAsync call that arrives during parsing
            // waits for it instead of seeing null data.
            _loadLock.Wait();
            LoadData(dataStream);
        }

        /// <summary>
        /// The finalizer hands Clear to the UI thread, as the map's collections are changed only
        /// there.
        /// </summary>
        ~GeometryRenderer()
        {
            EnsureRunOnUIThread(DisposeInternal);
            GC.SuppressFinalize(this);
        }

        public async Task RenderAsync()
        {
            // Blocks the calling thread until the background load has finished; if the load failed
            // or produced nothing, _containers is null and nothing is drawn.
            EnsureLoaded();
            if (_containers == null)
            {
                return;
            }

            // The token is read once here, so a Clear during this render cancels it even though
            // Clear puts a new source in the field.
            var token = _mapRenderTokenSource.Token;
            // The returned task finishes once every feature has been walked and its drawing task
            // queued, not when the objects actually appear on the map.
            await Task.Run(() => RenderGeometryContainers(_containers, token), token).ConfigureAwait(false);
        }

        public void Clear()
        {
            // Cancelling stops a render in progress at its next feature and keeps drawing tasks
            // that have not started yet from running.
            _mapRenderTokenSource?.Cancel();
            _mapRenderTokenSource = new CancellationTokenSource();
            if (_mapView.TryGetTarget(out Map mapToRenderOn))
            {
                foreach (var mapObject in _mapObjects)
                {
                    // Only objects that are still downloading an icon have an entry; cancelling it
                    // stops the download task from adding the object afterwards.
                    if (_imageDownloadCancellationTokenSources.TryRemove(mapObject, out CancellationTokenSource tokenSource))
                    {
                        // Failures from Cancel or Dispose are swallowed so that removal of the
                        // remaining objects still goes ahead.
                        try
                        {
                            tokenSource?.Cancel();
                            tokenSource?.Dispose();
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // Removing an object that never reached the map, such as a pin whose icon is
                    // still loading, has no effect on the collection.
                    switch (mapObject)
                    {
                        case Pin pin:
                            mapToRenderOn.Pins.Remove(pin);
                            break;
                        case Polyline polyline:
                            mapToRenderOn.Polylines.Remove(polyline);
                            break;
                        case Xamarin.Forms.GoogleMaps.Polygon polygon:
                            mapToRenderOn.Polygons.Remove(polygon);
                            break;
                        case Xamarin.Forms.GoogleMaps.GroundOverlay groundOverlay:
                            mapToRenderOn.GroundOverlays.Remove(groundOverlay);
                            break;
                    }
                }
            }
            // The list is emptied even when the map has already been collected.
            _mapObjects.Clear();
        }

        public void Dispose()
        {
            DisposeInternal();
        }

        private void DisposeInternal()
        {
            Clear();
        }

        /// <summary>
        /// A Folder or Document at the root has its child features drawn; any other root feature is
        /// drawn on its own.
        /// </summary>
        private void RenderGeometryContainers(IEnumerable<Kml> containers, CancellationToken token)
        {
            foreach (var container in containers)
            {
                switch (container.Feature)
                {
                    case Folder folder:
                        RenderGeometryObjects(folder.Features, token);
                        break;
                    case Document document:
                        RenderGeometryObjects(document.Features, token);
                        break;
                    default:
                        RenderGeometryObjects(new[] { container.Feature }, token);
                        break;
                }
            }
        }
        private void RenderGeometryObjects(IEnumerable<Feature> kmlObjects, CancellationToken token)
        {
            try
            {
                foreach (Feature kmlObject in kmlObjects)
                {
                    // Checked before each feature; the exception is caught at the end of this
                    // method, so a nested folder's call stops its own loop, and the enclosing loop
                    // then throws again at its next check.
                    token.ThrowIfCancellationRequested();
                    if (kmlObject is Folder folder)
                    {
                        RenderGeometryObjects(folder.Features, token);
                    }
                    else
                    {
                        // The leading hash of a local reference is dropped before matching ids, so
                        // "#roadStyle" becomes "roadStyle".
                        string styleUrl = kmlObject?.StyleUrl?.ToString().Replace("#", string.Empty);
                        Style style = null;
                        if (!string.IsNullOrEmpty(styleUrl))
                        {
                            style = _styles.FirstOrDefault(x => x.Id == styleUrl);
                        }

                        //No style::URL element - but there maybe a reference within a style map
                        if (style == null)
                        {
                            // A style map is found by matching its Id to the style URL, and only its
                            // first entry's style URL is used.
                            var styledMap = _styledMaps.FirstOrDefault(x => x.Id == styleUrl);
                            string styleUrlCollection = styledMap?.FirstOrDefault()?.StyleUrl?.ToString().Replace("#", string.Empty);
                            if (styleUrlCollection != null)
                            {
                                style = _styles.FirstOrDefault(x => x.Id == styleUrlCollection);
                            }
                        }

                        // The style found here is passed down with the feature; none is found when
                        // neither lookup matches.
                        RenderGeometryContainer(kmlObject, style, token);
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// Each geometry is drawn by a task that is started and not awaited, so drawing order
        /// across features is not fixed; the token only keeps a task from starting after a cancel.
        /// </summary>
        private void RenderGeometryContainer(KmlObject kmlObject, Style style, CancellationToken token)
        {
            if (kmlObject is MultipleGeometry multipleGeometry)
            {
                Task.Run(() => RenderMultiGeometry(multipleGeometry), token);
            }
            else
            {
                Task.Run(() => RenderGeometry(kmlObject, style), token);
            }
        }

        /// <summary>
        /// A placemark is unwrapped to its geometry and keeps the style it was given, while a
        /// multi-geometry's parts are drawn with no style.
        /// </summary>
        private void RenderGeometry(KmlObject kmlObject, Style style)
        {
            switch (kmlObject)
            {
                case Point point:
                    RenderPoint(point, style);
                    return;
                case LineString lineString:
                    RenderLineString(lineString, style);
                    return;
                case Polygon polygon:
                    RenderPolygon(polygon, style);
                    return;
                case GroundOverlay overlay:
                    RenderGroundOverlay(overlay, style);
                    return;
                case Placemark placemark:
                    RenderGeometry(placemark.Geometry, style);
                    return;
                case MultipleGeometry multipleGeometry:
                    RenderMultiGeometry(multipleGeometry);
                    return;
            }
        }

        private void RenderPoint(Point point, Style style)
        {
            // Points without a coordinate are skipped, as is everything once the map is gone.
            if (point?.Coordinate == null || !_mapView.TryGetTarget(out var mapView))
            {
                return;
            }

            Uri imageUri = null;
            var markerPoint = new Pin()
            {
                Position = new Position(point.Coordinate.Latitude, point.Coordinate.Longitude)
            };

            // The label comes from the style's balloon text when one is set; failing that, it
            // comes from a parent placemark's name, with the placemark's description used as the
            // address.
            if ((KmlObject)point is Placemark placemark)
            {
                string label = placemark.Name;
                string addressStr = placemark.Snippet?.Text ?? placemark.Description?.Text;
                markerPoint.Label = label;
                markerPoint.Address = addressStr;
            }
            else if (style != null && style.Balloon?.Text != null)
            {
                markerPoint.Label = style.Balloon?.Text;
            }
            else if (point.Parent is Placemark parentMark)
            {
                markerPoint.Label = parentMark.Name;
                markerPoint.Address = parentMark.Description?.Text;
            }

            if (style != null && style.Icon?.Heading != null)
            {
                markerPoint.Rotation = (float)(style.Icon.Heading.Value);
            }

            if (style != null && style.Icon?.Hotspot?.X != null && style.Icon?.Hotspot?.Y != null)
            {
                markerPoint.Anchor = new global::Xamarin.Forms.Point(
                    (int)style.Icon.Hotspot.X.Value,
                    (int)style.Icon.Hotspot.Y.Value);
            }

            // Only an absolute icon href is downloaded; a relative href leaves the pin with its
            // default icon.
            if (style?.Icon?.Icon?.Href != null)
            {
                var iconUri = style.Icon.Icon.Href;
                if (iconUri.IsAbsoluteUri)
                {
                    imageUri = iconUri;
                }
            }

            if (imageUri != null)
            {
                // Each download gets its own token source, which Clear reaches through the
                // dictionary by way of the pin.
                var cancellationTokenSource = new CancellationTokenSource();
                Task.Run(async () =>
                {
                    try
                    {
                        var message = new HttpRequestMessage(HttpMethod.Get, imageUri);
                        var result = await _httpClient.Value.SendAsync(message, cancellationTokenSource.Token);
                        // Checked again after each await, so a cancel by Clear that arrives
                        // mid-download keeps the pin from being added.
                        cancellationTokenSource.Token.ThrowIfCancellationRequested();
                        result.EnsureSuccessStatusCode();
                        Stream stream = await result.Content.ReadAsStreamAsync();
                        cancellationTokenSource.Token.ThrowIfCancellationRequested();

                        // The pin is added only after its icon is ready, so it first appears with
                        // the right image; on any failure but a cancel by Clear, the catch below
                        // still adds it with the default icon.
                        EnsureRunOnUIThread(() =>
                        {
                            if (stream != null)
                            {
                                markerPoint.Icon = BitmapDescriptorFactory.FromStream(stream);
                            }

                            mapView.Pins.Add(markerPoint);
                        });
                    }
                    catch (Exception e)
                    {
                        //Let this fail silently
                        if (!cancellationTokenSource.IsCancellationRequested)
                            EnsureRunOnUIThread(() => mapView.Pins.Add(markerPoint));
                    }
                    finally
                    {
                        // The entry is removed whichever way the download ends, so the dictionary
                        // only holds downloads that are still running.
                        _imageDownloadCancellationTokenSources.TryRemove(markerPoint, out var _);
                    }
                }, cancellationTokenSource.Token);
                // Registered only after the task has been queued; a download that finishes first
                // has already tried its removal, so this entry can then remain until Clear removes
                // it.
                _imageDownloadCancellationTokenSources.AddOrUpdate(markerPoint, cancellationTokenSource, (existingKey, existingValue) => cancellationTokenSource);
            }
            else
            {
                // Without an icon to fetch, the pin is queued to the map straight away.
                EnsureRunOnUIThread(() => mapView.Pins.Add(markerPoint));
            }
            _mapObjects.Add(markerPoint);
        }

        private void RenderLineString(LineString lineString, Style style)
        {
            // A line with no coordinates is skipped, since there would be no path to draw.
            if (lineString == null || lineString.Coordinates == null || !lineString.Coordinates.Any() || !_mapView.TryGetTarget(out var mapView))
            {
                return;
            }

            var linePath = new Polyline();
            // Positions are copied in file order, with latitude and longitude taken from each KML
            // vector.
            lineString.Coordinates.ForEach(x =>
            {
                linePath.Positions.Add(new Position(x.Latitude, x.Longitude));
            });

            if (style != null && style.Line?.Width != null)
            {
                var stylewidth = style.Line.Width.GetValueOrDefault();
                linePath.StrokeWidth = (float)stylewidth;
            }

            if (style != null && style.Line?.Color != null)
            {
                // Read by channel: KML writes colours as alpha, blue, green, red, which FromHex
                // would take as alpha, red, green, blue.
                linePath.StrokeColor = ToColor(style.Line.Color.Value);
            }

            if (lineString.Parent is Placemark placemark)
            {
                // The placemark name is kept as the tag, so the line can be told apart later.
                linePath.Tag = placemark.Name;
            }

            EnsureRunOnUIThread(() =>
            {
                mapView.Polylines.Add(linePath);
            });
            _mapObjects.Add(linePath);
        }

        private void RenderPolygon(Polygon polygon, Style style)
        {
            // A polygon is drawn only when it has an outer ring with at least one coordinate and
            // the map is still alive.
            if (polygon == null || polygon.OuterBoundary == null
                || polygon.OuterBoundary.LinearRing?.Coordinates == null
                || !polygon.OuterBoundary.LinearRing.Coordinates.Any() || !_mapView.TryGetTarget(out var mapView))
            {
                return;
            }

            var outerPolygon = new Xamarin.Forms.GoogleMaps.Polygon();
            polygon.OuterBoundary.LinearRing.Coordinates.ForEach(x =>
            {
                outerPolygon.Positions.Add(new Position(x.Latitude, x.Longitude));
            });

            // Without a polygon colour in the style, the fill stays transparent.
            var fillColor = Color.Transparent;
            if (style != null && style.Polygon?.Color != null)
            {
                fillColor = ToColor(style.Polygon.Color.Value);
            }

            // When the style asks for an outline, the stroke is given the fill colour; otherwise
            // the stroke colour keeps its default.
            var outlineable = style?.Polygon?.Outline ?? false;

            if (style != null && style.Line?.Width != null)
            {
                if (style.Line.Width != null)
                {
                    outerPolygon.StrokeWidth = (float)style.Line.Width.Value;
                }
            }

            if (polygon.InnerBoundary?.Any(x => x.LinearRing?.Coordinates?.Any() ?? false) ?? false)
            {
                var holePositionEqualityComparer = new PositionEqualityComparer();
                // Each inner ring is added as a hole of its own, with repeated points removed.
                foreach (var innerBoundary in polygon.InnerBoundary.Where(x => x.LinearRing?.Coordinates?.Any() ?? false))
                {
                    // Distinct also drops a ring's closing point that repeats its first one, so
                    // the ring A, B, C, A becomes the hole A, B, C.
                    var holes = innerBoundary.LinearRing.Coordinates.Select(y => new Position(y.Latitude, y.Longitude))
                        .Distinct(holePositionEqualityComparer).ToArray();
                    outerPolygon.Holes.Add(holes);
                }
            }

            if (polygon.Parent is Placemark parentMark)
            {
                outerPolygon.Tag = parentMark.Name;
            }

            outerPolygon.FillColor = fillColor;
            if (outlineable)
            {
                outerPolygon.StrokeColor = fillColor;
            }

            EnsureRunOnUIThread(() =>
            {
                mapView.Polygons.Add(outerPolygon);
            });
            _mapObjects.Add(outerPolygon);
        }

        /// <summary>
        /// Each channel is passed as a 0 to 255 value, so alpha 255, red 255, green 0 and blue 0
        /// gives opaque red.
        /// </summary>
        private static Color ToColor(Color32 colour) => Color.FromRgba(colour.Red, colour.Green, colour.Blue, colour.Alpha);

        private void LoadData(Stream dataStream)
        {
            // Parsing runs on a background task that is not awaited; callers reach the result only
            // through the load gate.
            Task.Run(() =>
            {
                try
                {
                    KmlFile kmlData = null;

                    //Check for kmz
                    if (dataStream is FileStream fileStream && fileStream.Name.EndsWith("kmz", StringComparison.InvariantCultureIgnoreCase))
                    {
                        using (var kmz = KmzFile.Open(dataStream))
                        {
                            kmlData = kmz.GetDefaultKmlFile();
                        }
                    }

                    //Attempt to read as a normal file
                    if (kmlData == null)
                    {
                        kmlData = KmlFile.Load(dataStream);
                    }

                    // Every element in the tree is flattened into one list, so containers, styles
                    // and style maps are found at any depth.
                    var elements = kmlData?.Root.Flatten().ToList();
                    _containers = elements?.OfType<Kml>();
                    _styles = elements?.OfType<Style>();
                    _styledMaps = elements?.OfType<StyleMapCollection>();
                }
                catch (Exception e)
                {
                    //LOAD Lock should not be released in an exception, but we need to release this load in the case that it fails badly
                }
                finally
                {
                    // Released even when parsing throws, so that a waiting RenderAsync is never
                    // blocked for good.
                    _loadLock.Release();
                }
            }).ConfigureAwait(false); ;
        }

        private void RenderGroundOverlay(GroundOverlay groundOverlay, Style style)
        {
            // An overlay is drawn only when all four edges of its bounds are set.
            if (groundOverlay == null || groundOverlay.Bounds == null || !groundOverlay.Bounds.North.HasValue
                || !groundOverlay.Bounds.South.HasValue || !groundOverlay.Bounds.East.HasValue
                || !groundOverlay.Bounds.West.HasValue || !_mapView.TryGetTarget(out var mapView))
            {
                return;
            }

            var north = groundOverlay.Bounds.North.GetValueOrDefault();
            var south = groundOverlay.Bounds.South.GetValueOrDefault();
            var east = groundOverlay.Bounds.East.GetValueOrDefault();
            var west = groundOverlay.Bounds.West.GetValueOrDefault();
            // Two corners are built from the north and south edges, the first taking the east edge
            // and the second the west edge.
            var tl = new Position(north, east);
            var br = new Position(south, west);

            // A mid point is placed between the corners; when east is less than west, the box
            // crosses the 180th meridian, and the mid longitude is moved by 180 to the far side.
            // For north 10, south 0, east -170, west 170, the plain mid is (5, 0), which is then
            // moved to (5, -180).
            var latMid = (tl.Latitude + br.Latitude) / 2;
            var lonMid = (tl.Longitude + br.Longitude) / 2;
            if (tl.Longitude < br.Longitude)
            {
                if (lonMid >= 0)
                {
                    lonMid -= 180;
                }
                else
                {
                    lonMid += 180;
                }
            }
            var tr = new Position(latMid, lonMid);

            // Two boxes, each running from a corner to the mid point, are joined with Including
            // into one set of bounds for the overlay.
            var boundsup = new Bounds(tr, tl);
            var boundsdown = new Bounds(br, tr);
            var totalBounds = boundsup.Including(boundsdown);

            var groundOverlayObject = new Xamarin.Forms.GoogleMaps.GroundOverlay
            {
                Bounds = totalBounds
            };

            Uri imageUri = null;

            // The style's icon takes precedence over the overlay's own icon, and only an absolute
            // URI is used.
            if (style?.Icon?.Icon?.Href != null)
            {
                var iconUri = style.Icon.Icon.Href;
                if (iconUri.IsAbsoluteUri)
                {
                    imageUri = iconUri;
                }
            }
            else if (groundOverlay.Icon?.Href != null)
            {
                var iconUri = groundOverlay.Icon?.Href;
                if (iconUri.IsAbsoluteUri)
                {
                    imageUri = iconUri;
                }
            }

            // An overlay with no usable image URI is not drawn and is not recorded.
            if (imageUri != null)
            {
                var cancellationTokenSource = new CancellationTokenSource();
                Task.Run(async () =>
                {
                    try
                    {
                        var message = new HttpRequestMessage(HttpMethod.Get, imageUri);
                        var result = await _httpClient.Value.SendAsync(message, cancellationTokenSource.Token);
                        cancellationTokenSource.Token.ThrowIfCancellationRequested();
                        result.EnsureSuccessStatusCode();
                        Stream stream = await result.Content.ReadAsStreamAsync();
                        cancellationTokenSource.Token.ThrowIfCancellationRequested();

                        // The overlay is added only once its image has arrived; if the download
                        // fails, it is never shown.
                        if (stream != null)
                        {
                            EnsureRunOnUIThread(() =>
                            {
                                groundOverlayObject.Icon = BitmapDescriptorFactory.FromStream(stream);
                                mapView.GroundOverlays.Add(groundOverlayObject);
                            });
                        }
                    }
                    catch (Exception e)
                    {
                        //Let this fail sielntly
                    }
                    finally
                    {
                        _imageDownloadCancellationTokenSources.TryRemove(groundOverlayObject, out var _);
                    }
                }, cancellationTokenSource.Token);

                _imageDownloadCancellationTokenSources.AddOrUpdate(groundOverlayObject, cancellationTokenSource,
                    (object existingKey, CancellationTokenSource existingValue) => cancellationTokenSource);
                // Recorded before its download ends, so a Clear in the meantime cancels the
                // download and stops the overlay from being added.
                _mapObjects.Add(groundOverlayObject);
            }
        }

        private void RenderMultiGeometry(MultipleGeometry multipleGeometry)
        {
            // Parts of a multi-geometry are drawn one after another on the current task, with no
            // style of their own.
            if (multipleGeometry?.Geometry == null)
            {
                return;
            }

            foreach (Geometry geometry in multipleGeometry.Geometry)
            {
                RenderGeometry(geometry, null);
            }
        }
        /// <summary>
        /// Waiting and then releasing at once leaves the gate free after loading, so every later
        /// caller passes through without blocking.
        /// </summary>
        private void EnsureLoaded()
        {
            _loadLock.Wait();
            _loadLock.Release();
        }

        /// <summary>
        /// Map collections are changed only on the main thread; Xamarin.Essentials runs the action
        /// at once when already on that thread, and otherwise queues it.
        /// </summary>
        private void EnsureRunOnUIThread(Action action)
        {
            MainThread.BeginInvokeOnMainThread(action);
        }
    }
}
