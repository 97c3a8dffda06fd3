using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using alveTo.Mappers;
using alveTo.OfflineMaps;
using Xamarin.Forms;

namespace alveTo.UI.Controls.Maps
{
    /// <summary>
    /// Shows tiles from a loaded SavedMap when offline and outlines its bounds.
    /// </summary>
    public class OfflineMap : CustomMap
    {
        public static readonly BindableProperty IsOfflineProperty = BindableProperty.Create(nameof(IsOffline), typeof(bool), typeof(OfflineMap), false, BindingMode.OneWay, null, OnIsOfflineChanged);

        /// <summary>
        /// Set by the platform's map renderer; until one does, switching does nothing here.
        /// </summary>
        public Action<bool> LoadMap = isOffline => { };
        
        public int DefaultMaxZoom = 21;

        private SavedMap _savedMap;

        private static void OnIsOfflineChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (oldValue == newValue)
            {
                return;
            }
            
            var isOfflineMap = (bool)newValue;
            var map = (OfflineMap)bindable;
            
            map.LoadMap(isOfflineMap);

            if (!isOfflineMap)
            {
                // Going online removes every polygon, including the bounds outline drawn by
                // ReCenterMapIfNeeded.
                map.Polygons.Clear();
            }
        }

        public bool IsOffline
        {
            get => (bool) GetValue(IsOfflineProperty);
            set => SetValue(IsOfflineProperty, value);
        }
        
        public float MaxZoom => DefaultMaxZoom;

        public async Task<Stream> GetStreamForTileAsync(int x, int y, int zoom)
        {
            var tileInfo = new TileInfo
            {
                PosX = x,
                PosY = y,
                Zoom = zoom
            };
            
            // Returns null when no map is loaded or the saved map has no tile with that x, y and
            // zoom. Each call gets its own stream, as the renderer disposes the one it reads.
            var data = _savedMap?.Tiles.FirstOrDefault(tile => tile.Info == tileInfo)?.Data;
            return data == null ? null : new MemoryStream(data.ToArray());
        }

        public void LoadMapData(SavedMap map)
        {
            // The map is stored before LoadMap(true) so that tile requests started by loading can
            // find it.
            _savedMap = map;
            LoadMap(true);
            ReCenterMapIfNeeded();
        }

        public void ReCenterMapIfNeeded()
        {
            if (_savedMap == null)
            {
                return;
            }
            
            var mapPolygon = _savedMap.Bounds.ToPolygon();
            // Replaces all polygons with the outline of the saved map's bounds, then moves the
            // view onto those bounds.
            Polygons.Clear();
            Polygons.Add(mapPolygon);
            MoveToRegion(_savedMap.Bounds.ToMapSpan());
        }
    }
}
