using dalvaNex.Common;
using dalvaNex.Extensions;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace dalvaNex.StartupActions
{
    /// <summary>
    /// Any data which needs to be acted on when velterio starts up gets put here
    /// Usually this occurs as data is saved, with an action required on response from the server
    /// </summary>
    public class StartupActionRepository
    {
        private readonly SQLiteConnection _database;

        public StartupActionRepository(IPlatformSqlite database)
        {
            _database = database.Connection;
        }

        public static void InitialiseTables(IPlatformSqlite database)
        {
            database.Connection.CreateTableOnce<FileToAutolock>();
        }

        /// <summary>
        /// Only times strictly earlier than currentTime are returned, so a file due exactly now
        /// waits for the next call. ToList runs the query before returning.
        /// </summary>
        public IEnumerable<int> GetFileIdsToLock(DateTime currentTime) => _database.Table<FileToAutolock>()
               .Where(x => x.UtcTimeToUpload < currentTime)
               .Select(x => x.FileId)
               .ToList();

        /// <summary>
        /// Although any jobs doesn't really have the concept of updating,
        /// we will do so anyway because otherwise the job might try to upload contradictory data 
        /// </summary>
        public void SaveFileToAutolock(int fileId, DateTime timeToUpload) => _database.InsertOrReplace(new FileToAutolock
        {
            FileId = fileId,
            UtcTimeToUpload = timeToUpload
        });

        /// <summary>
        /// Deletes by key; an id with no scheduled row deletes nothing and raises no error.
        /// </summary>
        public void OnFileAutolocked(int fileId) => _database.Table<FileToAutolock>()
                .Delete(x => x.FileId == fileId);
    }
}
