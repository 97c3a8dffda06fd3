/*
 * Exposes the shared SQLite connection and the database file name.
 */
using SQLite;
using velterio.Common.Services;

namespace dalvaNex.Common
{
    public interface IPlatformSqlite
    {
        SQLiteConnection Connection { get; }
        string Filename { get; }
    }
}
