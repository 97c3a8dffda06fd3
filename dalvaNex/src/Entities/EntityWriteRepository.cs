/*
 * Stores entities and option lists for one account and removes their account links. Each public
 * method runs its Internal counterpart through Execute under LockType.EntityLock. The Internal
 * methods dispatch on each element's runtime type to a Save or Delete helper for that kind. Saving
 * clears the account's existing join rows for the item, inserts a fresh join, then upserts the
 * item row by its Id. As a result, data rows are shared across accounts while each account keeps
 * its own links. InitialiseTables must have run before any write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CSharpFunctionalExtensions;
using dalvaNex.Common;
using dalvaNex.Extensions;
using dalvaNex.LockService;
using SQLite;

namespace dalvaNex.Entities
{
    public class EntityWriteRepository
    {    private readonly SQLiteConnection _database;
        private readonly DatabaseLockService _locker;

        public EntityWriteRepository(IPlatformSqlite database, DatabaseLockService locker)
        {
            _database = database.Connection;
            _locker = locker;
        }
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


        private void Execute(System.Action func)
         => _locker.ExecuteInLock(func, _database, LockType.EntityLock);

        public void SaveEntities<T>(int accountId, IEnumerable<T> entities) where T : BaseEntity, new()
        => Execute(() => InternalSaveEntities(accountId, entities));


        public void DeleteEntityRelations<T>(int accountId, IEnumerable<T> entities) where T : BaseEntity, new()
        => Execute(() => InternalDeleteEntityRelations(accountId, entities));

        public void DeleteGroupsRelations<T>(int accountId, IEnumerable<T> groups) where T : BaseEntityGroup, new()
        => Execute(() => InternalDeleteGroupsRelations(accountId, groups));
        
        
        public void SaveGroups<T>(int accountId, IEnumerable<T> groups) where T : BaseEntityGroup, new()
        => Execute(() => InternalSaveGroups(accountId, groups));


        /// <summary>
        /// Elements whose runtime type is none of the four entity kinds, such as OptionItem, match
        /// no case and are skipped without error.
        /// </summary>
        private void InternalSaveEntities<T>(int accountId, IEnumerable<T> entities) where T : BaseEntity, new()
        {
            foreach (var entity in entities)
            {
                switch (entity)
                {
                    case Asset_ asset:
                        SaveAsset(accountId, asset);
                        break;

                    case Business_ business:
                        SaveBusiness(accountId, business);
                        break;

                    case Project_ project:
                        SaveProject(accountId, project);
                        break;

                    case Job_ job:
                        SaveJob(accountId, job);
                        break;
                }
            }
        }

        private void InternalDeleteEntityRelations<T>(int accountId, IEnumerable<T> entities) where T : BaseEntity, new()
        {
            foreach (var entity in entities)
            {
                // The join rows removed are those whose id column equals the negated id. For an
                // asset with Id 5, DeleteAccountAsset looks for this account's Account_Asset rows
                // with Asset_Id -5. Entity rows themselves are not deleted here.
                var id = -entity.Id;  //IMPORTANT we convert id to negative number in order to delete account joins

                if (entity is Asset_)
                    DeleteAccountAsset(accountId, id);

                else if (entity is Business_) 
                    DeleteAccountBusiness(accountId, id);

                else if (entity is Project_) 
                    DeleteAccountProject(accountId, id);

                else if (entity is Job_) 
                    DeleteAccountJob(accountId, id);
            }
        }

        private void InternalDeleteGroupsRelations<T>(int accountId, IEnumerable<T> groups) where T : BaseEntityGroup, new()
        {
            foreach (var group in groups)
            {
                // The id is negated in the same way as for entities: an OptionList with Id 12
                // removes item joins and list joins with List_Id -12. Groups of any other type are
                // skipped.
                var id = -group.Id;  //IMPORTANT we convert id to negative number in order to delete account joins
                switch (group)
                {
                    case OptionList list:
                        DeleteAccountOptionListJoins(accountId, id);
                        break;
                }
            }
        }
        private void InternalSaveGroups<T>(int accountId, IEnumerable<T> groups) where T : BaseEntityGroup, new()
        {
            foreach (var group in groups)
            {
                switch (group)
                {
                    case OptionList list:
                        SaveOptionList(accountId, list);
                        break;
                }
            }
        }

        /// <summary>
        /// Deleting before inserting keeps one Account_Asset row per account and asset across
        /// repeated saves; the join table's auto-increment key would otherwise accept a duplicate
        /// on every save. Jobs, businesses and projects below follow the same pattern.
        /// </summary>
        private void SaveAsset(int accountId, Asset_ asset)
        {
            DeleteAccountAsset(accountId, asset.Id);

            var join = new Account_Asset { Account_Id = accountId, Asset_Id = asset.Id };
            _database.Insert(join);

            // InsertOrReplace keys on the entity's primary key Id, so a later save from any
            // account overwrites the shared row with the newer values.
            _database.InsertOrReplace(asset);
        }

        private void SaveJob(int accountId, Job_ job)
        {
            DeleteAccountJob(accountId, job.Id);

            var join = new Account_Job { Account_Id = accountId, Job_Id = job.Id };
            _database.Insert(join);

            _database.InsertOrReplace(job);
        }

        private void SaveBusiness(int accountId, Business_ business)
        {
            DeleteAccountBusiness(accountId, business.Id);

            var join = new Account_Business { Account_Id = accountId, Business_Id = business.Id };
            _database.Insert(join);

            _database.InsertOrReplace(business);
        }

        private void SaveProject(int accountId, Project_ project)
        {
            DeleteAccountProject(accountId, project.Id);

            var join = new Account_Project { Account_Id = accountId, Project_Id = project.Id };
            _database.Insert(join);

            _database.InsertOrReplace(project);
        }

        /// <summary>
        /// Saves ancestors first by recursing on Parent_Group, which must be an OptionList or the
        /// cast throws. A null parent converts to an empty Maybe and ends the recursion. For a
        /// chain root → child, the root's joins and row are written before the child's.
        /// </summary>
        private void SaveOptionList(int accountId, OptionList list)
        {
            //Upsert parent_group first
            ((Maybe<OptionList>)(OptionList) list.Parent_Group).Execute(x => SaveOptionList(accountId, x));

            // Removes both the list join and all item joins for this account and list before
            // anything is re-inserted. SaveOptionItem inserts joins without deleting first, so
            // this step is what prevents duplicate item joins and drops items no longer in the
            // list. If Items is null, no items are saved; null entries are filtered out, and any
            // entry that is not an OptionItem makes the cast throw.
            DeleteAccountOptionListJoins(accountId, list.Id);

            //Upsert items
            list.Items?.Select(x => (OptionItem)x)
                .Where(x => x != null)
                .ToList()
                .ForEach(x => SaveOptionItem(accountId, list.Id, x));

            var join = new Account_OptionList { Account_Id = accountId, List_Id = list.Id };
            _database.Insert(join);

            _database.InsertOrReplace(list);
        }

        /// <summary>
        /// Item rows are upserted by Id like entity rows, so an item shared by several lists or
        /// accounts is stored once and linked by separate join rows.
        /// </summary>
        private void SaveOptionItem(int accountId, int listId, OptionItem item)
        {
            var join = new Account_OptionList_OptionItem { Account_Id = accountId, List_Id = listId, Item_Id = item.Id};
            _database.Insert(join);

            _database.InsertOrReplace(item);
        }

        /// <summary>
        /// Only join rows are removed; the OptionList and OptionItem rows stay in their tables.
        /// </summary>
        private void DeleteAccountOptionListJoins(int accountId, int listId)
        {
            _database.Table<Account_OptionList_OptionItem>().Where(x => x.Account_Id == accountId && x.List_Id == listId)
                .ToList().ForEach(x=>_database.Delete(x));

            _database.Table<Account_OptionList>().Where(x => x.Account_Id == accountId && x.List_Id == listId)
                .ToList().ForEach(x => _database.Delete(x));
        }

        /// <summary>
        /// Matching rows are loaded into a list first, then deleted one at a time through their
        /// primary key.
        /// </summary>
        private void DeleteAccountAsset(int accountId, int assetId)
        {
            _database.Table<Account_Asset>().Where(x => x.Account_Id == accountId && x.Asset_Id == assetId)
                .ToList().ForEach(x => _database.Delete(x));
        }
        private void DeleteAccountBusiness(int accountId, int businessId)
        {
            _database.Table<Account_Business>().Where(x => x.Account_Id == accountId && x.Business_Id == businessId)
                .ToList().ForEach(x => _database.Delete(x));
        }
        private void DeleteAccountProject(int accountId, int projectId)
        {
            _database.Table<Account_Project>().Where(x => x.Account_Id == accountId && x.Project_Id == projectId)
                .ToList().ForEach(x => _database.Delete(x));
        }
        private void DeleteAccountJob(int accountId, int jobId)
        {
            _database.Table<Account_Job>().Where(x => x.Account_Id == accountId && x.Job_Id == jobId)
                .ToList().ForEach(x => _database.Delete(x));
        }
        }
}
