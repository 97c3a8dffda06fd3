using System.Collections.Generic;

namespace alveTo.OfflineMaps
{
    public interface IOfflineMapRepository
    {
        void DeleteMap(string mapName);

        /// <summary>
        /// Null when no map has this name.
        /// </summary>
        SavedMap GetFullMap(string mapName);

        IEnumerable<MapHeader> GetMapHeaders();

        void SaveMap(SavedMap savedMap);
    }
}
