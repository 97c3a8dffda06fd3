/*
 * Runs a one-time migration guarded by the "upload.fixed" preference. It rewrites old Updated
 * status codes on ResultFile rows and deletes Persist* files from the app folder. The singleton
 * resolves its SQLite connection and device service from the Prism container when first used. A
 * one-slot semaphore makes concurrent callers run in turn, so a later caller sees the flag set by
 * an earlier one. The flag is set only after every step has finished.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using velterio.Common.Services.Device;
using Prism;
using Prism.Ioc;
using velterio.Helpers;
using dalvaNex.Common;
using Xamarin.Essentials;

namespace dalvaNex.Files
{
    public class FileMigrator
    {
        private const string MigratedKey = "upload.fixed";
        private static FileMigrator _current;
        private readonly SQLite.SQLiteConnection _database;
        private readonly IDevice _device;
        private readonly SemaphoreSlim _migrateLock = new SemaphoreSlim(1);

        private FileMigrator()
        {
            _database = PrismApplicationBase.Current.Container.Resolve<IPlatformSqlite>().Connection;
            _device = PrismApplicationBase.Current.Container.Resolve<IDevice>();
        }

        /// <summary>
        /// Created on first access. The Prism container must already be able to resolve
        /// IPlatformSqlite and IDevice.
        /// </summary>
        public static FileMigrator Current => _current ?? (_current = new FileMigrator());

        public async Task MigrateIfNeededAsync()
        {
            await _migrateLock.WaitAsync();
            try
            {
                var migrationComplete = Preferences.Get(MigratedKey, false);
                if (migrationComplete)
                {
                    return;
                }
                var files = _database.Table<ResultFile>().Where(x => x.Updated > 1).ToList();
                var updatedFiles = new System.Collections.Generic.List<ResultFile>();
                foreach (var file in files)
                {
                    // Codes 4 and 5 become 2, the value _AddFileToUploadQueue uses for queued
                    // files. Code 6 becomes 0, the value _FlagFileSynced sets. Any other value
                    // above 1 is left as it is.
                    switch (file.Updated)
                    {
                        case 4:
                        case 5:
                            file.Updated = 2;
                            updatedFiles.Add(file);
                            break;
                        case 6:
                            file.Updated = 0;
                            updatedFiles.Add(file);
                            break;
                    }
                }
                // The file system work runs on the thread pool, and the database writes follow
                // once it completes.
                await Task.Run(() =>
                {
                    var dir = new DirectoryInfo(_device.AppPath);
                    var persistFiles = dir.GetFiles("Persist*.*"); //Clears out the persist objects
                    if (persistFiles != null && persistFiles.Any())
                    {
                        foreach (var persistFile in persistFiles)
                        {
                            File.Delete(persistFile.FullName);
                        }
                    }
                });

                if (updatedFiles.Any())
                {
                    foreach (var file in updatedFiles)
                    {
                        _database.InsertOrReplace(file);
                    }
                }

                // The flag is set last. If an exception happens earlier, the flag stays false and
                // the whole migration runs again on the next call.
                Preferences.Set(MigratedKey, true);
            }
            finally
            {
                // The lock is released in finally, so a failed run does not block later callers.
                _migrateLock.Release();
            }
        }
    }
}
