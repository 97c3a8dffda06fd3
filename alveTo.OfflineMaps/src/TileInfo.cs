/*
 * Identifies a map tile by position and zoom, giving it a file name and value equality on all
 * three fields.
 */
namespace alveTo.OfflineMaps
{
    public struct TileInfo
    {
        public double PosX;
        public double PosY;
        public int Zoom;

        public string GetFileName()
        {
            // For example, PosX 1.5, PosY 2 and Zoom 3 give "1.5-2-3", with the doubles formatted
            // by the current culture.
            return string.Format("{0}-{1}-{2}", PosX, PosY, Zoom);
        }

        public static bool operator == (TileInfo firstTile, TileInfo secondTile)
        {
            return (firstTile.PosX == secondTile.PosX) && (firstTile.PosY == secondTile.PosY) && (firstTile.Zoom == secondTile.Zoom);
        }

        public static bool operator != (TileInfo firstTile, TileInfo secondTile)
        {
            // Defined as the negation of == so the two operators always agree.
            return !(firstTile == secondTile);
        }
    }
}
