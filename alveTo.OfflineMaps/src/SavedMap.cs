/*
 * A named map as it was saved: its tiles with their images, the box and zoom they were fetched
 * for, and the time of the download. DownloadSize is summed from the tile streams each time it is
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace alveTo.OfflineMaps
{
    public class SavedMap
    {
        public SavedMap(string mapName, MapType mapType, Bounds bounds, List<DownloadedTile> tiles, int zoom, DateTime timeOfDownload)
        {
            MapName = mapName;
            MapType = mapType;
            Bounds = bounds;
            // The list is stored as given, so later changes to it show in Tiles and DownloadSize.
            Tiles = tiles;
            Zoom = zoom;
            TimeOfDownload = timeOfDownload;
        }

        public string MapName { get; }
        public MapType MapType { get; }
        public Bounds Bounds { get; }
        public List<DownloadedTile> Tiles { get; }
        public int Zoom { get; }
        public DateTime TimeOfDownload { get; }

        /// <summary>
        /// Bytes of all the tiles' images.
        /// </summary>
        public long DownloadSize => Tiles.Sum(x => x.Data.Length);
    }
}
