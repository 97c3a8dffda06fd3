/*
 * Records the server ids given to client files, result sections and result answers, plus the last
 * image sync time per answer. Each update method runs its write under the FileLock key inside a
 * transaction via DatabaseLockService. The Result-returning ones report Success once the write
 * commits; a failure is rolled back and the exception propagates instead of becoming a failed
 * Result. Section and answer rows keep their parent's client id so ServerFileIdReadRepository can
 * nest them.
 */
using CSharpFunctionalExtensions;
using dalvaNex.Common;
using dalvaNex.Extensions;
using dalvaNex.Files;
using dalvaNex.LockService;
using valmeRa;
using SQLite;

namespace dalvaNex.OnlineFiles
{
    public class ServerFileIdWriteRepository : IOnlineFileRepository
    {
        private readonly SQLiteConnection _database;
        private readonly DatabaseLockService _locker;

        public ServerFileIdWriteRepository(IPlatformSqlite database, DatabaseLockService locker)
        {
            _database = database.Connection;
            _locker = locker;
        }

        public static void InitialiseTables(IPlatformSqlite database)
        {
            database.Connection.CreateTableOnce<FileIdMap>();
            database.Connection.CreateTableOnce<DataSectionIdMap>();
            database.Connection.CreateTableOnce<AnswerIdMap>();

            // This is needed as these items do not always get images
            database.Connection.CreateTableOnce<ResultAnswer>();
            database.Connection.CreateTableOnce<AnswerImageSyncTime>();
        }

        private void Execute(System.Action func) => _locker.ExecuteInLock(func, _database, LockType.FileLock);

        public Result UpdateFileServerId(int client_Data_File_Id, int server_Id)
        {
            Execute(() => _UpdateFileServerId(client_Data_File_Id, server_Id));
            return Result.Success();
        }

        public Result UpdateResultSectionServerId(int client_Id, int server_Id)
        {
            Execute(() => _UpdateResultSectionServerId(client_Id, server_Id));
            return Result.Success();
        }

        public Result UpdateResultAnswerServerId(int client_Id, int server_Id)
        {
            Execute(() => _UpdateResultAnswerServerId(client_Id, server_Id));
            return Result.Success();
        }

        public void UpdateLastImageServerSync(int answerClientId, System.DateTime syncTime)
        {
            Execute(() => _UpdateLastImageServerSync(answerClientId, syncTime));
        }

        private void _UpdateFileServerId(int client_Data_File_Id, int server_Id)
        {
            var map = new FileIdMap()
            {
                ClientId = client_Data_File_Id,
                ServerId = server_Id
            };
            // InsertOrReplace overwrites any map for this client file; the row holds no section
            // data, since SectionIdBags is ignored.
            _database.InsertOrReplace(map);
        }

        private void _UpdateResultSectionServerId(int client_Id, int server_Id)
        {
            // Keeps the parent file id already stored for this section; only a new section takes
            // it from ResultSection. The fallback is passed as an argument, so
            // GetClientFileIdForSection runs on every call. With no map and a ResultSection 5
            // whose Data_File_Id is 12, FileClientId becomes 12; with no ResultSection either, it
            // becomes 0.
            var oldFileId = ((Maybe<DataSectionIdMap>)_database.Find<DataSectionIdMap>(client_Id))
                    .Map(x => x.FileClientId)
                    .GetValueOrDefault(GetClientFileIdForSection(client_Id));

            var map = new DataSectionIdMap()
            {
                ClientId = client_Id,
                ServerId = server_Id,
                FileClientId = oldFileId
            };

            _database.InsertOrReplace(map);
        }

        private int GetClientFileIdForSection(int sectionClientId) => ((Maybe<ResultSection>)_database.Find<ResultSection>(sectionClientId))
                    .Map(x => x.Data_File_Id)
                    .GetValueOrDefault(0);

        private void _UpdateResultAnswerServerId(int client_Id, int server_Id)
        {
            // Same as for sections: an existing SectionClientId wins, then ResultAnswer's
            // Data_Section_Id, then 0.
            var oldSectionId = ((Maybe<AnswerIdMap>)_database.Find<AnswerIdMap>(client_Id))
                    .Map(x => x.SectionClientId)
                    .GetValueOrDefault(GetClientSectionIdForAnswer(client_Id));

            var map = new AnswerIdMap()
            {
                ClientId = client_Id,
                ServerId = server_Id,
                SectionClientId = oldSectionId
            };

            _database.InsertOrReplace(map);
        }

        private int GetClientSectionIdForAnswer(int answerClientId) => ((Maybe<ResultAnswer>)_database.Find<ResultAnswer>(answerClientId))
                    .Map(x => x.Data_Section_Id)
                    .GetValueOrDefault(0);

        private void _UpdateLastImageServerSync(int answerClientId, System.DateTime syncTime)
        {
            var last = new AnswerImageSyncTime
            {
                AnswerClientId = answerClientId,
                SyncTime = syncTime
            };
            // One row per answer, so a later sync time replaces the earlier one.
            _database.InsertOrReplace(last);
        }
    }
}
