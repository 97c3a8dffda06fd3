using System;

namespace dalvaNex.OfflineMaps
{
    /// <summary>
    /// The summary attributes of <see cref="SavedMapModel"/>.<br></br>
    /// Useful when you don't need the actual tiles
    /// </summary>
    public class MapHeaderModel
    {
        public string MapName { get; set; }

        public DateTime TimeOfDownload { get; set; }

        /// <summary>
        /// 0: Street, 1: Aerial
        /// </summary>
        public int MapType { get; set; } = 0;

        public long DownloadSize { get; set; }

        /// <summary>
        /// Decimal megabytes in the current culture's format: 2,500,000 bytes shows as 2.5MB.
        /// </summary>
        public string SizeInMB => string.Format("{0:N1}MB", DownloadSize / 1000000.0);
    }
}
