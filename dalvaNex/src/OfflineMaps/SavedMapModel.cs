using SQLite;
using System;
using System.Collections.Generic;

namespace dalvaNex.OfflineMaps
{
    /// <summary>
    /// The data related to any downloaded maps for offline viewing
    /// </summary>
    public class SavedMapModel
    {
        /// <summary>
        /// The name is the key, so saving a map under an existing name replaces it.
        /// </summary>
        [PrimaryKey]
        public string MapName { get; set; }

        /// <summary>
        /// 0: Street, 1: Aerial
        /// </summary>
        public int MapType { get; set; } = 0;

        public double Top { get; set; }
        public double Right { get; set; }
        public double Left { get; set; }
        public double Bottom { get; set; }

        /// <summary>
        /// Not a column; tiles live in StoredTile, matched by MapName.
        /// </summary>
        [Ignore]
        public List<StoredTile> Tiles { get; set; }

        public int Zoom { get; set; } = 0;

        public DateTime TimeOfDownload { get; set; }

        public long DownloadSize { get; set; }
    }
}
