using valmeRa.Network;

namespace alveTo.OfflineMaps
{
    /// <summary>
    /// Google's map tiles: layer m is the street map, s the satellite images, y the two together.
    /// With VELTERIO_SERVER set the tiles come from that server's /tiles/{z}/{x}/{y}.png instead.
    /// </summary>
    public class GoogleMapsDownloadSource : IDownloadSource
    {
        public int MaxZoom => 20;

        public string GetTileUrl(TileInfo tile, MapType mapType) => ServerAddress.Resolve(
            $"https://mt1.google.com/vt/lyrs={Layer(mapType)}&x={tile.PosX}&y={tile.PosY}&z={tile.Zoom}",
            $"/tiles/{tile.Zoom}/{tile.PosX}/{tile.PosY}.png");

        private static string Layer(MapType mapType)
        {
            switch (mapType)
            {
                case MapType.Satellite:
                    return "s";
                case MapType.Hybrid:
                    return "y";
                default:
                    return "m";
            }
        }
    }
}
