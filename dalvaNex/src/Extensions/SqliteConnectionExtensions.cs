/*
 * Table-creation helpers that record, per database path in a static dictionary, which types have
 * already had CreateTable called. Each table is therefore created at most once per path for the
 * life of the process, however many repositories initialise it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace dalvaNex.Extensions
{
    public static class SqliteConnectionExtensions
    {
        private static readonly Dictionary<string, List<Type>> RepositoryTypes = new Dictionary<string, List<Type>>();

        public static void CreateTableOnce<T>(this SQLiteConnection connection) where T : new()
        {
            var isNew = AddEntry(typeof(T), connection);
            if (isNew)
                connection.CreateTable<T>();
        }
        public static void CreateTablesOnce(this SQLiteConnection connection, CreateFlags flags, Type[] types)
        {
            foreach (var type in types)
            {
                var isNew = AddEntry(type, connection);
                if (isNew)
                    connection.CreateTable(type, flags);
            }

        }


        private static bool AddEntry(Type type, SQLiteConnection connection)
        {
            // Returns true only the first time a given type is seen for this path, and creates the
            // path's entry on first use; for example, a second CreateTableOnce<Job_> on the same
            // path gets false and creates nothing.
            var key = RepositoryTypes.Keys.FirstOrDefault(x => x == connection.DatabasePath);
            if (key == null)
            {
                key = connection.DatabasePath;
                RepositoryTypes.Add(key, new List<Type>());
            }

            var list = RepositoryTypes[key];
            if (list.Contains(type))
                return false;

            list.Add(type);
            return true;
        }
    }
}
