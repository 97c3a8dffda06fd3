namespace alveTo.OfflineMaps
{
    /// <summary>
    /// Registered in App.RegisterTypes, but nothing resolves it: saved maps keep their tiles in
    /// the database (IOfflineMapRepository), so it has no members.
    /// </summary>
    public class SaveMapTileToFile
    {
    }
}
