using System;
using System.IO;
using dalvaNex.Accounts;
using dalvaNex.Common;
using dalvaNex.Extensions;
using dalvaNex.Files;
using dalvaNex.Forms;
using dalvaNex.LockService;
using dalvaNex.OfflineMaps;
using dalvaNex.OnlineFiles;
using dalvaNex.StartupActions;
using SQLite;
using Xunit;

namespace velterio.Tests.Persistence
{
    /// <summary>
    /// A database in a fresh temporary file, opened as SharedSqlite opens its own and with the
    /// tables that App.InitialiseRepositories creates.
    /// </summary>
    sealed class TempDatabase : IPlatformSqlite, IDisposable
    {
        public TempDatabase()
        {
            Filename = Path.Combine(Path.GetTempPath(), "velterio-db-" + Guid.NewGuid().ToString("N") + ".db3");
            Connection = new SQLiteConnection(Filename, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex, true);
            Connection.CreateTablesOnce(CreateFlags.None, new[] { typeof(FormDefinition), typeof(FormSection), typeof(FormQuestion), typeof(LocalAccount) });
            Connection.CreateTablesOnce(CreateFlags.AutoIncPK, new[] { typeof(ResultFile), typeof(ResultSection), typeof(ResultAnswer) });
            ServerFileIdReadRepository.InitialiseTables(this);
            FileRepository.InitialiseTables(this);
            FormReadRepository.InitialiseTables(this);
            OfflineMapRepository.InitialiseTables(this);
            ServerFileIdWriteRepository.InitialiseTables(this);
            StartupActionRepository.InitialiseTables(this);
        }

        public SQLiteConnection Connection { get; }
        public string Filename { get; }
        public DatabaseLockService Locker { get; } = new DatabaseLockService(new AsyncDuplicateLock());

        public void Dispose()
        {
            Connection.Close();
            File.Delete(Filename);
        }
    }

    /// <summary>
    /// The classes that make TempDatabases run one at a time: the tables each one creates are
    /// recorded in one static dictionary that takes no lock, as the app makes its one database once.
    /// </summary>
    [CollectionDefinition("database")]
    public class DatabaseCollection
    {
    }
}
