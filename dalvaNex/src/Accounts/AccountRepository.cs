/*
 * Stores and loads accounts in a local SQLite table, converting between the domain Account and the
 * LocalAccount row with AccountMapper. Each public method hands a private underscore-prefixed
 * worker to Execute, which runs it through DatabaseLockService under LockType.AccountLock. The
 * connection comes from IPlatformSqlite at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using sysaVia.Authentication;
using SQLite;
using Account = sysaVia.Authentication.Account;
using CSharpFunctionalExtensions;
using dalvaNex.Common;
using dalvaNex.LockService;
using sysaVia;
using velterioSqliteData = dalvaNex.Accounts.LocalAccount;

namespace dalvaNex.Accounts
{
    public class AccountRepository
    {
        /// <summary>
        /// Taken once from the platform wrapper; every query in this class goes through it.
        /// </summary>
        private readonly SQLiteConnection _database;
        private readonly AccountMapper _accountMapper;
        private readonly DatabaseLockService _locker;

        public AccountRepository(IPlatformSqlite database, AccountMapper accountMapper, DatabaseLockService locker)
        {
            _database = database.Connection;
            _accountMapper = accountMapper;
            _locker = locker;
        }

        /// <summary>
        /// This overload also passes the connection to the lock service, while the generic one
        /// below does not.
        /// </summary>
        void Execute(Action func)
        {
            _locker.ExecuteInLock(func, _database, LockType.AccountLock);
        }

        T Execute<T>(Func<T> func)
        {
            return _locker.ExecuteInLock(func, LockType.AccountLock);
        }

        public Maybe<Account> TryGetAccount(int id) => Execute(() => _TryGetAccount(id));

        public IEnumerable<Account> GetAllAccounts() => Execute(() => _GetAllAccounts());

        public void SaveAccount(Account account) => Execute(() => _SaveAccount(account));

        Maybe<Account> _TryGetAccount(int id)
        {
            var dbAccount = _database.Find<LocalAccount>(id);
            // Find yields null for a missing key; the null Account converts implicitly to Maybe
            // None, so callers get None rather than null.
            return dbAccount == null ? null : _accountMapper.ConvertDatabaseAccount(dbAccount);
        }

        /// <summary>
        /// velterioSqliteData is an alias of LocalAccount, so this reads the same table that Find
        /// and InsertOrReplace use.
        /// </summary>
        IEnumerable<Account> _GetAllAccounts() => _database.Table<velterioSqliteData>().Select(x => _accountMapper.ConvertDatabaseAccount(x));

        void _SaveAccount(Account account)
        {
            var dbaccount = _accountMapper.ConvertAccountToDatabase(account);
            // Keyed on the Id primary key: a new Id inserts a row, and an existing Id replaces
            // every column of that row.
            _database.InsertOrReplace(dbaccount);
        }
    }

    /// <summary>
    /// One row of the local accounts table; sqlite-net maps each public property to a column of the
    /// same name.
    /// </summary>
    public class LocalAccount
    {
        /// <summary>
        /// Not auto-incremented, so the Id the mapper supplies decides which row is written.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }
        public Int32 Autologin { get; set; }
        public Int32 Business_Id { get; set; }
        public string CFG { get; set; }
        public string Data_Bag { get; set; }
        public Int32 Device_Id { get; set; }
        public string Device_Key { get; set; }
        public string Email { get; set; }
        public Int32 Manager_Id { get; set; }
        public string Mobile { get; set; }
        public Int32 Office_Id { get; set; }
        public byte[] Photo { get; set; }
        public string Preferred_Name { get; set; }
        public Int32 Role_Id { get; set; }
        public Int32 Status_Id { get; set; }
        public string User_Login { get; set; }
        public string User_Password { get; set; }
        public Int32 SketchpadAlwaysSaves { get; set; }
        public Int32 DefaultCatalogID { get; set; }
        public string FormIds { get; set; }
        public string CatalogIds { get; set; }
        public string ListIds { get; set; }
        public DateTime LastLogin { get; set; }
        public DateTime LastUpdateCheck { get; set; }
        public DateTime LastSyncWithServer { get; set; }
        public DateTime LastVelteRioUpdateCheck { get; set; }
        public string FavouriteFormIDs { get; set; }
        public string IgnoreVelteRioVersion { get; set; }
        public int NumDownloadableUpdates { get; set; }
        public string AssetIds { get; set; }
        public string BusinessIds { get; set; }
        public string JobIds { get; set; }
        public string ProjectIds { get; set; }
    }
}
