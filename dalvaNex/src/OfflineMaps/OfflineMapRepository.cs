/*
 * Stores offline maps in two tables, one row per map and one per tile, linked by MapName. Each
 * instance call runs under the MapLock key: writes go through the Action overload and so also run
 * inside a transaction, while reads take only the key. The underscore methods do the raw work and
 * assume that lock is already held.
 */
using dalvaNex.Common;
using dalvaNex.Extensions;
using dalvaNex.LockService;
using SQLite;
using System.Collections.Generic;
using System.Linq;

namespace dalvaNex.OfflineMaps
{
    /// <summary>
    /// Saving and retrieving data related to any downloaded maps for offline viewing
    /// </summary>
    public class OfflineMapRepository
    {
        private readonly SQLiteConnection _database;
        private readonly DatabaseLockService _locker;

        public OfflineMapRepository(IPlatformSqlite database, DatabaseLockService locker)
        {
            _database = database.Connection;
            _locker = locker;
        }

        public static void InitialiseTables(IPlatformSqlite database)
        {
            database.Connection.CreateTableOnce<SavedMapModel>();
            database.Connection.CreateTableOnce<StoredTile>();
        }

        private void Execute(System.Action func) => _locker.ExecuteInLock(func, _database, LockType.MapLock);
        
        private T Execute<T>(System.Func<T> func) => _locker.ExecuteInLock(func, LockType.MapLock);

        public SavedMapModel GetFullMap(string mapName) => Execute(() => _GetFullMap(mapName));

        public IEnumerable<MapHeaderModel> GetMapHeaders() => Execute(() => _GetMapHeaders());

        public void DeleteMap(string mapName)
        {
            Execute(() => _DeleteMap(mapName));
        }

        public void SaveMap(SavedMapModel savedMap)
        {
            Execute(() => _SaveMap(savedMap));
        }

        private SavedMapModel _GetFullMap(string mapName)
        {
            // Null when no map has this name.
            var header = _database.Find<SavedMapModel>(mapName);
            if (header == null) return null;
            // Tiles are not stored on the map row, because the property is ignored, so they are
            // fetched separately by map name.
            header.Tiles = _database.Table<StoredTile>().Where(x => x.MapName == mapName).ToList();
            return header;
        }

        private IEnumerable<MapHeaderModel> _GetMapHeaders()
        {
            // The block-bodied lambda cannot become an expression tree, so this Select runs in
            // memory over every full map row; ToList finishes it while MapLock is still held.
            return _database.Table<SavedMapModel>()
                    .Select(x =>
                    {
                        return new MapHeaderModel
                        {
                            MapName = x.MapName,
                            TimeOfDownload = x.TimeOfDownload,
                            MapType = x.MapType,
                            DownloadSize = x.DownloadSize
                        };
                    }).ToList();
        }

        private void _DeleteMap(string mapName)
        {
            _database.Table<SavedMapModel>().Delete(x => x.MapName == mapName);
            _database.Table<StoredTile>().Delete(x => x.MapName == mapName);
        }

        private void _SaveMap(SavedMapModel savedMap)
        {
            // Deleting first drops tiles from an earlier save under this name that the new tile
            // list lacks; because this runs in the same transaction, a later failure restores them
            // too.
            _DeleteMap(savedMap.MapName);
            // Tiles must be non-null here, or the save throws and is rolled back.
            savedMap.Tiles.ForEach(x => SaveTile(x));
            _database.InsertOrReplace(savedMap);
        }

        private void SaveTile(StoredTile tile) => _database.InsertOrReplace(tile);
    }
}
