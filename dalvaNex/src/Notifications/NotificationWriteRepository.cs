using dalvaNex.Common;
using SQLite;

namespace dalvaNex.Notifications
{
    /// <summary>
    ///  Saving data related to any notifications received by the user
    /// </summary>
    public class NotificationWriteRepository
    {
        private readonly SQLiteConnection _database;

        public NotificationWriteRepository(IPlatformSqlite database)
        {
            _database = database.Connection;
        }

        /// <summary>
        /// Unlike the file and map repositories, this takes no lock and no explicit transaction.
        /// </summary>
        public void SaveNotification(StoredNotification dto) => _database.InsertOrReplace(dto);
    }
}
