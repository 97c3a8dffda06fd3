/*
 * Converts offline maps between the alveTo types and the SQLite models in both directions,
 * splitting Bounds into four columns, storing the MapType enum as an int and turning tile data
 * between byte arrays and streams.
 */
using alveTo.OfflineMaps;
using System.IO;
using System.Linq;
using Bounds = alveTo.OfflineMaps.Bounds;

namespace dalvaNex.OfflineMaps
{
    public class GeoToDatabaseMapper
    {
        /// <summary>
        /// Each tile is stamped with the map's name, which is how OfflineMapRepository later finds
        /// and deletes a map's tiles.
        /// </summary>
        public SavedMapModel ToDatabase(SavedMap map) => new SavedMapModel()
        {
            MapName = map.MapName,
            MapType = (int)map.MapType,
            Top = map.Bounds.Top,
            Right = map.Bounds.Right,
            Left = map.Bounds.Left,
            Bottom = map.Bounds.Bottom,
            Tiles = map.Tiles.Select(x => ToDatabase(x, map.MapName)).ToList(),
            Zoom = map.Zoom,
            TimeOfDownload = map.TimeOfDownload,
            DownloadSize = map.DownloadSize
        };

        private StoredTile ToDatabase(DownloadedTile tile, string mapName) => new StoredTile
        {
            MapName = mapName,
            PosX = tile.Info.PosX,
            PosY = tile.Info.PosY,
            Zoom = tile.Info.Zoom,
            Data = tile.Data.ToArray()
        };

        /// <summary>
        /// Needs data.Tiles filled, as OfflineMapRepository.GetFullMap does; a model read straight
        /// from the table has Tiles null and Select would throw.
        /// </summary>
        public SavedMap ToGeo(SavedMapModel data)
        {
            var bounds = new Bounds(data.Top, data.Right, data.Left, data.Bottom);

            return new SavedMap(data.MapName,
                (MapType)data.MapType,
                bounds,
                 data.Tiles.Select(x => ToGeo(x)).ToList(),
                 data.Zoom,
                 data.TimeOfDownload
            );
        }

        private DownloadedTile ToGeo(StoredTile tile) => new DownloadedTile(
                new TileInfo { PosX = tile.PosX, PosY = tile.PosY, Zoom = tile.Zoom },
                new MemoryStream(tile.Data));

        public MapHeader ToGeo(MapHeaderModel data) => new MapHeader(data.MapName, data.TimeOfDownload, data.MapType, data.DownloadSize);
    }
}
