/*
 * Holds one SQLite connection to a database file in the user's documents folder. The connection is
 * opened on first access and reused afterwards.
 */
using System;
using dalvaNex.Common;
using System.IO;
using SQLite;

namespace velterio.Data
{
    public class SharedSqlite : IPlatformSqlite
	{
		public SharedSqlite()
		{
			Filename = Path.GetFullPath(DatabasePath);
		}

		public string Filename { get; private set; }

		SQLiteConnection _connection;
		public SQLiteConnection Connection
		{
			get
			{
				// Using lock(this) here causes it to freeze while debugging.
				if (_connection == null)
				{
					// Opens read-write, creates the file if it is missing, and serialises access
					// with a full mutex; the five-second busy timeout makes locked calls wait
					// before failing.
					_connection = new SQLiteConnection(DatabasePath, 
                        SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex, true);
					_connection.BusyTimeout = TimeSpan.FromSeconds(5);
				}
				return _connection;
			}
		}

		private string DatabasePath
		{
			get
			{
				var filename = "PSSQLiteV2.db3";
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), filename);
			}
		}
	}
}
