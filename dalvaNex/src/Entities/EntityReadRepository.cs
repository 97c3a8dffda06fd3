/*
 * Reads option lists, option items and the four entity kinds that are linked to one account
 * through the join tables. Each public method passes its private, underscored counterpart to
 * Execute, which runs it through the locker under LockType.EntityLock. The private methods build
 * SQL that inner-joins the data table with its account join table and filters on the account id.
 * InitialiseTables must run before any query so that the data tables and join tables exist.
 */
using System.Collections.Generic;
using System.Linq;
using CSharpFunctionalExtensions;
using dalvaNex.Common;
using dalvaNex.Extensions;
using dalvaNex.LockService;
using SQLite;

namespace dalvaNex.Entities
{
    public class EntityReadRepository
    {    private readonly SQLiteConnection _database;
        private readonly DatabaseLockService _locker;

        private static bool _isInitialised;

        public EntityReadRepository(IPlatformSqlite database, DatabaseLockService locker)
        {
            _database = database.Connection;
            _locker = locker;
        }

        /// <summary>
        /// Repeated calls, including the identical call in EntityWriteRepository, create nothing
        /// further, because CreateTableOnce creates each table only once per database path.
        /// </summary>
        public static void InitialiseTables(IPlatformSqlite database)
        {
            database.Connection.CreateTableOnce<Account_OptionList_OptionItem>();
            database.Connection.CreateTableOnce<Account_OptionList>();
            database.Connection.CreateTableOnce<Account_Asset>();
            database.Connection.CreateTableOnce<Account_Business>();
            database.Connection.CreateTableOnce<Account_Job>();
            database.Connection.CreateTableOnce<Account_Project>();
            database.Connection.CreateTableOnce<OptionList>();
            database.Connection.CreateTableOnce<OptionItem>();
            database.Connection.CreateTableOnce<Asset_>();
            database.Connection.CreateTableOnce<Business_>();
            database.Connection.CreateTableOnce<Project_>();
            database.Connection.CreateTableOnce<Job_>();
        }

        /// <summary>
        /// Every public read passes through here, so all reads run under the same lock type that
        /// the write repository uses.
        /// </summary>
        private T Execute<T>(System.Func<T> func)
        {
            return  _locker.ExecuteInLock(() => func(), LockType.EntityLock);
        }

        public Maybe<OptionList> TryGetOptionList(int accountId, int listId)
         => Execute(() =>  _TryGetOptionList(accountId, listId));

      

        public IEnumerable<OptionItem> GetOptionItemsInList(int accountId, int listId)
         => Execute(() =>  _GetOptionItemsInList(accountId, listId));



        public IEnumerable<Asset_> GetAssets(int accountId, IEnumerable<int> typeIds)
            => Execute(() => _GetAssets(accountId, typeIds));
        public IEnumerable<Business_> GetBusinesses(int accountId, IEnumerable<int> typeIds)
            => Execute(() => _GetBusinesses(accountId, typeIds));
        public IEnumerable<Job_> GetJobs(int accountId, IEnumerable<int> typeIds)
            => Execute(() => _GetJobs(accountId, typeIds));
        public IEnumerable<Project_> GetProjects(int accountId, IEnumerable<int> typeIds)
            => Execute(() => _GetProjects(accountId, typeIds));

        public IEnumerable<OptionListHeader> GetAllListHeaders(int accountId)
            => Execute(() => _GetAllListHeaders(accountId));
        private IEnumerable<OptionListHeader> _GetAllListHeaders(int accountId)
        {
            string sql = "SELECT l.*  FROM OptionList l INNER JOIN Account_OptionList j ON l.Id = j.List_Id"
                        + $" WHERE j.Account_Id={accountId}";

           // Rows are mapped to OptionListHeader, which has the list columns but no Items, so
           // headers come back without their items.
           return  _database.Query<OptionListHeader>(sql);
        }

        private Maybe<OptionList> _TryGetOptionList(int accountId, int listId)
        {
            string sql = "SELECT l.*  FROM OptionList l INNER JOIN Account_OptionList j ON l.Id = j.List_Id"
                + $" WHERE j.Account_Id={accountId}"
                + $" AND j.List_Id={listId}";

            // FirstOrDefault gives null when the account is not linked to the list, and null
            // converts to an empty Maybe. Items are loaded only when a list was found. They are
            // read through the private query, so the lock is not taken a second time inside
            // Execute, and are cast to BaseEntity to fit Items.
            Maybe<OptionList> result = _database.Query<OptionList>(sql).FirstOrDefault();
            result.Execute(x =>
            {
                x.Items = _GetOptionItemsInList(accountId, listId).Cast<BaseEntity>().ToList();
             });

            return result;
        }

        private IEnumerable<OptionItem> _GetOptionItemsInList(int accountId, int listId)
        {
            // Items are matched through Account_OptionList_OptionItem on both account and list, so
            // an item linked to this list only for another account is not returned.
            string sql = "SELECT i.*  FROM OptionItem i INNER JOIN Account_OptionList_OptionItem j ON i.Id = j.Item_Id"
              + $" WHERE j.Account_Id={accountId}"
              + $" AND j.List_Id={listId}";

            return _database.Query<OptionItem>(sql);
        }


        private string GetTypeIdCheckString(IEnumerable<int> typeIds)
        {
            // Builds the optional type filter for the entity queries, all of which alias the
            // entity table as i. Type ids 3 and 7 give " AND (i.Type_Id=3 OR i.Type_Id=7)". Null
            // or empty input gives "", and the query then returns every linked entity of any type.
            var typeClauses = typeIds?.Select(x => $"i.Type_Id={x}") ?? new string[0];
            if (!typeClauses.Any()) 
                return "";
            return $" AND ({string.Join(" OR ", typeClauses)})";
        }
        private IEnumerable<Asset_> _GetAssets(int accountId, IEnumerable<int> typeIds)
        {
            string sql = "SELECT i.*  FROM Asset_ i INNER JOIN Account_Asset j ON i.Id = j.Asset_Id"
              + $" WHERE j.Account_Id={accountId}"
              + GetTypeIdCheckString(typeIds);

            return _database.Query<Asset_>(sql);
        }

        private IEnumerable<Business_> _GetBusinesses(int accountId, IEnumerable<int> typeIds)
        {
            string sql = "SELECT i.*  FROM Business_ i INNER JOIN Account_Business j ON i.Id = j.Business_Id"
              + $" WHERE j.Account_Id={accountId}"
              + GetTypeIdCheckString(typeIds);

            return _database.Query<Business_>(sql);
        }

        private IEnumerable<Job_> _GetJobs(int accountId, IEnumerable<int> typeIds)
        {
            string sql = "SELECT i.*  FROM Job_ i INNER JOIN Account_Job j ON i.Id = j.Job_Id"
              + $" WHERE j.Account_Id={accountId}"
              + GetTypeIdCheckString(typeIds);

            return _database.Query<Job_>(sql);
        }

        private IEnumerable<Project_> _GetProjects(int accountId, IEnumerable<int> typeIds)
        {
            string sql = "SELECT i.*  FROM Project_ i INNER JOIN Account_Project j ON i.Id = j.Project_Id"
              + $" WHERE j.Account_Id={accountId}"
              + GetTypeIdCheckString(typeIds);

            return _database.Query<Project_>(sql);
        }


    }

    
}
