using System.IO;

namespace alveTo.OfflineMaps
{
    /// <summary>
    /// A tile's image with its position; two tiles at the same position are equal.
    /// </summary>
    public class DownloadedTile
    {
        public DownloadedTile(TileInfo info, MemoryStream data)
        {
            Info = info;
            Data = data;
        }

        public TileInfo Info { get; }
        public MemoryStream Data { get; }

        public override bool Equals(object obj) => obj is DownloadedTile other && other.Info == Info;

        public override int GetHashCode() => Info.GetHashCode();
    }
}
