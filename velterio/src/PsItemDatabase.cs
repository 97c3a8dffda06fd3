/*
 * Wraps the platform's SQLite connection to read and write form catalogs, form definitions and
 * result files. Every method runs its database work inside one static lock. The list queries
 * finish with ToList, so their results are built before the lock is released. GetAllItems is the
 * exception: it yields rows while holding the lock. GlobalDelete empties the form tables but
 * leaves result files, which FullDeleteResultFile removes one file at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using velterio.Models;
using dalvaNex.Files;
using dalvaNex.Forms;
using velterio.Services.Time;
using dalvaNex.Common;
using SQLite;

namespace velterio
{
    public class PsItemDatabase
    {
        /// <summary>
        /// Static, so every instance shares it and access is serialized even across separate
        /// PsItemDatabase objects.
        /// </summary>
        static readonly object Locker = new object();

        readonly SQLiteConnection _database;
        /// <summary>
        /// Takes the connection the platform provides; this class never opens or closes it.
        /// </summary>
        public PsItemDatabase(IPlatformSqlite platformSqlite)
        {
            _database = platformSqlite.Connection;
        }
        
        public void GlobalDelete()
        {
            lock (Locker)
            {
                _database.DeleteAll<FormCatalog>();
                _database.DeleteAll<FormDefinition>();
                _database.DeleteAll<FormSection>();
                _database.DeleteAll<FormQuestion>();
                _database.DeleteAll<dalvaNex.Forms.FormAttachment>();
            }
        }


        /// <summary>
        /// Iterator: the lock is taken on the first MoveNext and held until the enumeration
        /// finishes or is disposed, so database calls from other threads wait while a caller loops.
        /// </summary>
        public IEnumerable<T> GetAllItems<T>() where T : new()
        {
            lock (Locker)
            {
                foreach (T item in _database.Table<T>())
                {
                  yield return item;
                }
            }
        }

        public void DeleteAllItemsOfTypeT<T>()  where T : new()
        {
            lock (Locker)
            {
                _database.DeleteAll<T>();
            }
        }

        /// <summary>
        /// isHidden is stored as an int; an unknown catalogId changes nothing.
        /// </summary>
        public void UpdateCatalogIsHidden(int catalogId, int isHidden)
        {
            lock (Locker)
            {
                FormCatalog tableItem = _database.Table<FormCatalog>().FirstOrDefault(x => x.Id == catalogId);
                if (tableItem != null)
                {
                    tableItem.IsHidden = isHidden;
                    _database.Update(tableItem);
                }
            }
        }

        public void UpdateFormLastUsed(int formId) 
        {
            lock (Locker)
            {
                var resultFile = _database.Table<FormDefinition>().Where(form => form.Id == formId).FirstOrDefault();
                if (resultFile != null)
                {
                    // The timestamp comes from the resolved time service, not from DateTime.Now.
                    resultFile.Last_Used = StaticTimeService.GetTime();
                    _database.Update(resultFile);
                }
            }
        }
        
        public void FullDeleteResultFile(int resultFileId) 
        {
            lock (Locker) 
            {
                // Sections and answers are matched by Data_File_Id, the id of the file being
                // removed.
                _database.Table<ResultFile>().Delete(x => x.Id == resultFileId);
                _database.Table<ResultSection>().Delete(x => x.Data_File_Id == resultFileId);
                _database.Table<ResultAnswer>().Delete(x => x.Data_File_Id == resultFileId);
            }
        }

        /// <summary>
        /// Queued means Updated is above 1, so a file with Updated = 1 is returned by
        /// GetUpdatedResultFiles but not here.
        /// </summary>
        public IEnumerable<ResultFile> GetQueuedResultFiles()
        {
            lock (Locker) 
            {
                // The query is evaluated into a list before the lock is released.
                return _database.Table<ResultFile>().Where(x => x.Updated > 1).ToList();
            }
        }

        public IEnumerable<ResultFile> GetUpdatedResultFiles(int accountId)
        {
            lock (Locker) 
            {
                return _database.Table<ResultFile>().Where(x => x.Author_Id == accountId && x.Updated > 0).ToList();
            }
        }

        public IEnumerable<ResultFile> GetUpdatedResultFilesInCatalog(int catalogId, int accountId)
        {
            lock (Locker) 
            {
                // AsEnumerable loads every FormDefinition and filters by catalog in memory; the
                // resulting id list then narrows the ResultFile query.
                var formIdsInCatalog = _database.Table<FormDefinition>().AsEnumerable().Where(x => x.Catalog_Id == catalogId).Select( x => x.Id).ToList();
                
                return _database.Table<ResultFile>().Where(x => formIdsInCatalog.Contains(x.Form_Id) && x.Author_Id == accountId && x.Updated > 0).ToList();
            }
        }

        public IEnumerable<ResultFile> GetResultFilesInForm(int formId, int accountId)
        {
            lock (Locker) 
            {
                return _database.Table<ResultFile>().Where(x => x.Form_Id == formId && x.Author_Id == accountId).ToList();
            }
        }
    }
}
