using System;

namespace alveTo.OfflineMaps
{
    /// <summary>
    /// The summary of a <see cref="SavedMap"/>, without its tiles.
    /// </summary>
    public class MapHeader
    {
        public MapHeader(string mapName, DateTime timeOfDownload, int mapType, long downloadSize)
        {
            MapName = mapName;
            TimeOfDownload = timeOfDownload;
            MapType = mapType;
            DownloadSize = downloadSize;
        }

        public string MapName { get; }

        public DateTime TimeOfDownload { get; }

        /// <summary>
        /// The stored value of <see cref="OfflineMaps.MapType"/>.
        /// </summary>
        public int MapType { get; }

        public long DownloadSize { get; }

        public string SizeInMB => string.Format("{0:N1}MB", DownloadSize / 1000000.0);
    }
}
