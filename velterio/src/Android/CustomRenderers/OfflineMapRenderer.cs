/*
 * Shows a Google map that can switch between the provider's online tiles and tiles supplied by the
 * OfflineMap element. The renderer waits for the native GoogleMap through a completion source
 * finished in OnMapReady, then gives the element a LoadMap callback and applies its current
 * IsOffline state. Each load first removes the previous tile overlay. Offline mode hides the base
 * map and adds an overlay backed by OfflineTileProvider, which blocks on the element's
 * GetStreamForTileAsync for each tile's bytes.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using alveTo.UI.Controls.Maps;
using Xamarin.Forms.GoogleMaps.Android;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Platform.Android;
using Math = System.Math;
using Android.OS;
using valmeRa.Helpers;

namespace velterio.Android.CustomRenderers
{
    public class OfflineMapRenderer : MapRenderer, IOnMapReadyCallback, GoogleMap.IOnMapLoadedCallback
    {
        public static Bundle Bundle { get; set; }
        public OfflineMapRenderer(Context context) : base(context)
        {
        }

        private GoogleMap _mapView;
        /// <summary>
        /// Completed with the native map by either OnMapReady override; it is recreated for each
        /// new element so the await in OnElementChanged waits for that element's map.
        /// </summary>
        private TaskCompletionSource<GoogleMap> _mapReadyCts;
        private TileOverlay _tileOverlay;
        private TileOverlayOptions _tileOverlayOptions;
        private OfflineTileProvider _tileProvider;

        public void OnMapLoaded()
        {
        }

        public void OnMapReady(GoogleMap googleMap)
        {
            _mapReadyCts.SetResult(googleMap);
        }

        protected override async void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.GoogleMaps.Map> e)
        {
            if (e.NewElement == null)
            {
                // Detaching removes the tile overlay before the base renderer tears the map down.
                DisposeTileOverlay();
                base.OnElementChanged(e);
                return;
            }

            // we must wait till map view is ready here...
            _mapReadyCts = new TaskCompletionSource<GoogleMap>();

            // The completion source exists before the base call, so a ready callback raised during
            // or after it has something to complete.
            base.OnElementChanged(e);

            // Nothing below runs until the native map is ready, which guarantees _mapView is set
            // before OnLoadMap first uses it.
            _mapView = await _mapReadyCts.Task;

            if (e.NewElement != null)
            {
                if (e.NewElement is OfflineMap map)
                {
                    // Handing the element this callback lets it switch modes later, and the
                    // immediate call applies the current mode.
                    map.LoadMap = OnLoadMap;
                    OnLoadMap(map.IsOffline);
                }
            }
        }

        protected override void OnMapReady(GoogleMap nativeMap, Xamarin.Forms.GoogleMaps.Map map)
        {
            base.OnMapReady(nativeMap, map);
            _mapReadyCts.SetResult(nativeMap);
        }


        /// <summary>
        /// Example: Street maps to MapTypeNormal, while None or any unlisted value gives
        /// MapTypeNone.
        /// </summary>
        private int GetNativeMapType(MapType mapType)
        {
            switch (mapType)
            {
                case MapType.Hybrid:
                    return GoogleMap.MapTypeHybrid;
                case MapType.Satellite:
                    return GoogleMap.MapTypeSatellite;
                case MapType.Terrain:
                    return GoogleMap.MapTypeTerrain;
                case MapType.Street:
                    return GoogleMap.MapTypeNormal;
                default:
                    return GoogleMap.MapTypeNone;
            }
        }

        private void OnLoadMap(bool isOffline)
        {
            // The old overlay and provider are released first, so switching modes repeatedly never
            // stacks overlays.
            DisposeTileOverlay();

            var map = Element as OfflineMap;

            if (map is null)
            {
                return;
            }

            // Offline mode uses no base map type so only overlay tiles are drawn; online mode uses
            // the element's chosen type.
            _mapView.MapType = GetNativeMapType(isOffline ? MapType.None : map.MapType);

            if (!isOffline)
            {
                //use max zoom too to prevent the map to go beyond max zoom on online mode
                _mapView.SetMaxZoomPreference((float)map.DefaultMaxZoom);
            }
            else
            {
                // Passing true makes the provider actually return tiles; with false, GetTile only
                // returns NoTile.
                _tileProvider = new OfflineTileProvider(map, true);

                _tileOverlayOptions = new TileOverlayOptions();

                _tileOverlayOptions = _tileOverlayOptions.InvokeTileProvider(_tileProvider);

                _tileOverlay = _mapView.AddTileOverlay(_tileOverlayOptions);

                _mapView.SetMaxZoomPreference(map.MaxZoom);

                //Force recenter on regions due to tile size change
                map.ReCenterMapIfNeeded();
            }
        }

        /// <summary>
        /// Each object is cleared after release, so a second call from a reload or a detach does
        /// nothing.
        /// </summary>
        private void DisposeTileOverlay()
        {
            _tileProvider?.Dispose();
            _tileProvider = null;

            _tileOverlayOptions?.Dispose();
            _tileOverlayOptions = null;

            _tileOverlay?.Remove();
            _tileOverlay = null;
        }
    }

    /// <summary>
    /// Answers tile requests from the map by reading image bytes from the element.
    /// </summary>
    public class OfflineTileProvider : Java.Lang.Object, ITileProvider
    {
        /// <summary>
        /// Held weakly so the provider does not keep the element alive; once the element is gone,
        /// GetTile returns NoTile.
        /// </summary>
        private readonly WeakReference<OfflineMap> _map;
        private readonly bool _isFromDisk;

        public OfflineTileProvider(OfflineMap map) : this(map, false)
        {
        }

        public OfflineTileProvider(OfflineMap map, bool isFromDisk)
        {
            _map = new WeakReference<OfflineMap>(map);
            _isFromDisk = isFromDisk;
        }

        /// <summary>
        /// Used by the Java bridge; it leaves _map null, so such an instance only returns NoTile.
        /// </summary>
        public OfflineTileProvider(IntPtr handle, global::Android.Runtime.JniHandleOwnership ownership) : base(handle, ownership)
        {
        }

        public Tile GetTile(int x, int y, int zoom)
        {
            Tile result = TileProvider.NoTile;

            // Tiles are produced only when the element is still alive and the provider was created
            // for disk reads; in every other case the result is NoTile.
            if (_map != null && _map.TryGetTarget(out var map) && _isFromDisk)
            {
                var streamGetter = map.GetStreamForTileAsync(x, y, zoom);

                Tile tile = null;

                try
                {
                    int w = 0, h = 0;
                    byte[] imageData = default;

                    // Blocks the calling thread until the element's stream task finishes.
                    using (var stream = AsyncHelpers.RunSync(() => streamGetter))
                    {
                        if (stream != null)
                        {
                            if (stream.CanSeek)
                            {
                                // Rewinds so the copy starts at the first byte even if the stream
                                // was read before.
                                stream.Seek(0, System.IO.SeekOrigin.Begin);
                            }

                            using (var memoryStream = new System.IO.MemoryStream())
                            {
                                stream.CopyTo(memoryStream);

                                if (memoryStream.CanSeek)
                                {
                                    memoryStream.Seek(0, System.IO.SeekOrigin.Begin);
                                }

                                // Decoding only supplies width and height; the raw bytes, not the
                                // bitmap, go into the Tile, and undecodable data is given a 256 by
                                // 256 size.
                                using (var bmp = global::Android.Graphics.BitmapFactory.DecodeStream(memoryStream))
                                {
                                    if (bmp != null)
                                    {
                                        w = bmp.Width;
                                        h = bmp.Height;
                                    }
                                    else
                                    {
                                        w = 256;
                                        h = 256;
                                    }
                                }

                                imageData = memoryStream.ToArray();
                            }
                        }
                    }

                    tile = new Tile(w, h, imageData);

                    return tile;
                }
                catch
                {
                    // Any failure while reading or decoding yields NoTile instead of propagating
                    // into the map.
                    return result;
                }
                finally
                {
                    tile = tile ?? TileProvider.NoTile;

                    result = tile;
                }
            }

            return result;
        }
    }
}
