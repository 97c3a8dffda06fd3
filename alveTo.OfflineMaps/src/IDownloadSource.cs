namespace alveTo.OfflineMaps
{
    /// <summary>
    /// A tile server: where each tile of a map type is fetched from, and its deepest zoom.
    /// </summary>
    public interface IDownloadSource
    {
        int MaxZoom { get; }

        string GetTileUrl(TileInfo tile, MapType mapType);
    }
}
