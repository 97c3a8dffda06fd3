using System;
using System.Collections.Generic;
using CSharpFunctionalExtensions;

namespace alveTo.OfflineMaps
{
    /// <summary>
    /// The map tiles that cover a box, in the slippy-map scheme the tile servers use: at zoom z
    /// the Web Mercator world is 2^z by 2^z tiles, x counted east from 180°W and y south from
    /// 85.05°N.
    /// </summary>
    public class GetTilesInBounds
    {
        public Result<List<TileInfo>> GetTilesToDownload(Bounds bounds, int minZoom, int maxZoom)
        {
            if (minZoom > maxZoom)
            {
                return Result.Failure<List<TileInfo>>($"There are no zoom levels from {minZoom} to {maxZoom}; zoom the map in further.");
            }

            var tiles = new List<TileInfo>();
            for (var zoom = minZoom; zoom <= maxZoom; zoom++)
            {
                for (var x = TileX(bounds.Left, zoom); x <= TileX(bounds.Right, zoom); x++)
                {
                    for (var y = TileY(bounds.Top, zoom); y <= TileY(bounds.Bottom, zoom); y++)
                    {
                        tiles.Add(new TileInfo { PosX = x, PosY = y, Zoom = zoom });
                    }
                }
            }
            return tiles;
        }

        private static int TileX(double longitude, int zoom) =>
            Clamp(Math.Floor((longitude + 180) / 360 * (1 << zoom)), zoom);

        private static int TileY(double latitude, int zoom)
        {
            var radians = latitude * Math.PI / 180;
            return Clamp(Math.Floor((1 - Math.Log(Math.Tan(radians) + 1 / Math.Cos(radians)) / Math.PI) / 2 * (1 << zoom)), zoom);
        }

        /// <summary>
        /// The east edge (180°) and the poles beyond Mercator's reach fall on the last and first
        /// tiles.
        /// </summary>
        private static int Clamp(double tile, int zoom) => (int)Math.Max(0, Math.Min((1 << zoom) - 1, tile));
    }
}
