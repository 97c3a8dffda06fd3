/*
 * Reads the client-to-server id maps and answer image sync times under the FileLock key, without a
 * transaction. A file's map is returned with its section maps attached, and each section carries
 * its answer maps, matched through FileClientId and SectionClientId. Missing rows come back as
 * Maybe.None rather than null.
 */
using CSharpFunctionalExtensions;
using dalvaNex.Common;
using dalvaNex.Extensions;
using dalvaNex.LockService;
using valmeRa;
using SQLite;
using System.Collections.Generic;
using System.Linq;

namespace dalvaNex.OnlineFiles
{
    public class ServerFileIdReadRepository
    {
        private readonly SQLiteConnection _database;
        private readonly DatabaseLockService _locker;

        public ServerFileIdReadRepository(IPlatformSqlite database, DatabaseLockService locker)
        {
            _database = database.Connection;
            _locker = locker;
        }

        public static void InitialiseTables(IPlatformSqlite database)
        {
            database.Connection.CreateTableOnce<FileIdMap>();
            database.Connection.CreateTableOnce<DataSectionIdMap>();
            database.Connection.CreateTableOnce<AnswerIdMap>();
            database.Connection.CreateTableOnce<AnswerImageSyncTime>();
        }

        private T Execute<T>(System.Func<T> func) => _locker.ExecuteInLock(func, LockType.FileLock);

        public Maybe<System.DateTime> GetImageSyncTime(int clientAnswerId) => Execute(() => _GetImageSyncTime(clientAnswerId));

        public Maybe<FileIdMap> GetFileIdBag(int clientFileId) => Execute(() => _GetFileIdBag(clientFileId));

        /// <summary>
        /// Find returns null when no row has this key, and the cast turns that into None, so Map
        /// runs only for a found row.
        /// </summary>
        private Maybe<System.DateTime> _GetImageSyncTime(int clientAnswerId) => ((Maybe<AnswerImageSyncTime>)_database.Find<AnswerImageSyncTime>(clientAnswerId))
                .Map(x => x.SyncTime);

        private Maybe<FileIdMap> _GetFileIdBag(int clientFileId)
        {
            Maybe<FileIdMap> map = _database.Find<FileIdMap>(clientFileId);
            // Runs only when the file was found; a missing file yields None with no section query.
            map.Execute(x =>
            {
                x.SectionIdBags = GetSectionIdBags(x.ClientId);
            });
            return map;
        }

        /// <summary>
        /// ToList makes the section and answer queries run now, while FileLock is held, instead of
        /// when the caller enumerates.
        /// </summary>
        private IEnumerable<DataSectionIdMap> GetSectionIdBags(int fileClientId) => _database.Table<DataSectionIdMap>()
                .Where(x => x.FileClientId == fileClientId)
                .Select(x => SetAnswerIdBags(x))
                .ToList();

        private DataSectionIdMap SetAnswerIdBags(DataSectionIdMap sectionIdMap)
        {
            var items = _database.Table<AnswerIdMap>()
                    .Where(x => x.SectionClientId == sectionIdMap.ClientId)
                    .ToList();

            sectionIdMap.AnswerIdBags = items;
            return sectionIdMap;
        }
    }
}
