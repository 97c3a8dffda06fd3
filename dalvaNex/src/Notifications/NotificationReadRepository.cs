using dalvaNex.Common;
using SQLite;

namespace dalvaNex.Notifications
{
    /// <summary>
    /// Retrieving data related to any notifications received by the user
    /// </summary>
    public class NotificationReadRepository
    {
        private SQLiteConnection _database;

        public NotificationReadRepository(IPlatformSqlite database)
        {
            _database = database.Connection;
        }

        public static void InitialiseTables(IPlatformSqlite database)
        {
            // SQLite-net CreateTable creates the table or adds missing columns to an existing one.
            database.Connection.CreateTable<StoredNotification>();
        }
    }
}
