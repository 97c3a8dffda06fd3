using SQLite;

namespace dalvaNex.OfflineMaps
{
    /// <summary>
    /// Data related to a single map image (unsued by device) when doing off line maps
    /// </summary>
    public class StoredTile
    {
        [Indexed]
        public string MapName { get; set; }

        /// <summary>
        /// Key built from position and zoom: PosX 3, PosY 7, Zoom 12 gives 3-7-12.
        /// </summary>
        [PrimaryKey]
        public string Position => $"{PosX}-{PosY}-{Zoom}";

        public double PosX { get; set; }
        public double PosY { get; set; }

        public int Zoom { get; set; } = 0;

        public byte[] Data { get; set; }
    }
}
