/*
 * Loads and saves survey files in SQLite as legacy Result* records, using FileMapper to convert
 * them to and from the sysaVia File tree. Each public method runs its underscore-prefixed private
 * counterpart through DatabaseLockService under LockType.FileLock. Converted files are cached by
 * id. _FullDeleteFile removes one cache entry and _FlagFileSynced clears the whole cache. Saving
 * always writes the file header, but writes sections and answers only when they are marked dirty.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using CSharpFunctionalExtensions;
using dalvaNex.Common;
using dalvaNex.Extensions;
using dalvaNex.Forms;
using dalvaNex.LockService;
using dalvaNex.OnlineFiles;
using sysaVia.Files;

namespace dalvaNex.Files
{
    // ReSharper disable once InconsistentNaming
    public class FileRepository
    {
        private readonly SQLiteConnection _database;
        private readonly FileMapper _fileMapper;
        private readonly DatabaseLockService _locker;
        /// <summary>
        /// Repeated loads of the same id return the same File instance until its entry is removed
        /// or the cache is cleared.
        /// </summary>
        private readonly IDictionary<int, File> _fileDictionary = new Dictionary<int, File>();
        
        public FileRepository(IPlatformSqlite database, FileMapper fileMapper, DatabaseLockService locker)
        {
            _database = database.Connection;
            _fileMapper = fileMapper;
            _locker = locker;
        }

        /// <summary>
        /// Creates the three id-map tables. The delete methods below remove rows from them
        /// alongside the result rows.
        /// </summary>
        public static void InitialiseTables(IPlatformSqlite database)
        {
            database.Connection.CreateTableOnce<FileIdMap>();
            database.Connection.CreateTableOnce<DataSectionIdMap>();
            database.Connection.CreateTableOnce<AnswerIdMap>();
        }

        public File GetFileById(int id)
        {
            return Execute(() => _GetFileById(id));
        }

        public async System.Threading.Tasks.Task<File> GetFileByIdAsync(int id)
        {
            return await ExecuteAsync(async () => await _GetFileByIdAsync(id));
        }

        public ResultFile GetLegacyFile(int id)
        {
            return Execute(() => _GetLegacyFile(id));
        }

        public void SaveFile(File file)
        {
            Execute(() => _SaveFile(file));
        }

        public void FullDeleteFile(int resultFileId)
        {
            Execute(() => _FullDeleteFile(resultFileId));
        }

        public void DeleteSubFile(SubFile subFile)
        {
            Execute(() => _DeleteSubFile(subFile));
        }

        public void AddFileToUploadQueue(int id)
        {
            Execute(() => _AddFileToUploadQueue(id));
        }

        public IEnumerable<ResultFile> GetFileHeadersInForm(int formId, int authorId)
        {
            return Execute(() => _GetFileHeadersInForm(formId, authorId));
        }

        public IEnumerable<ResultFile> GetFileHeadersInAccount(int authorId)
        {
            return Execute(() => _GetFileHeadersInAccount(authorId));
        }

        public void FlagImageSynced(int clientAnswerId)
        {
            Execute(() => _FlagImageSynced(clientAnswerId));
        }

        public void FlagFileSynced(int fileId)
        {
            Execute(() => _FlagFileSynced(fileId));
        }

        /// <summary>
        /// Returns the cached File when one exists. Otherwise it loads the legacy tree, converts it
        /// and caches the result.
        /// </summary>
        private File _GetFileById(int id)
        {
            if (_fileDictionary.ContainsKey(id)) return _fileDictionary[id];
            var legacyFile = _GetLegacyFile(id);
            var file = _fileMapper.ConvertResultFileLegacy(legacyFile);
            _fileDictionary[id] = file;
            return file;
        }

        private async System.Threading.Tasks.Task<File> _GetFileByIdAsync(int id)
        {
            if (_fileDictionary.ContainsKey(id)) return _fileDictionary[id];
            var legacyFile = await _GetLegacyFileAsync(id);
            var file = _fileMapper.ConvertResultFileLegacy(legacyFile);
            _fileDictionary[id] = file;
            return file;
        }

        private ResultFile _GetLegacyFile(int id)
        {
            var legacyFile = _database.Table<ResultFile>().FirstOrDefault(x => x.Id == id);
            if (legacyFile == null) return null;
            // Top-level sections are those with Parent_Data_Section_Id 0. Each one is filled with
            // its answers and nested sections by PopulateLegacySection.
            legacyFile.Sections = _database.Table<ResultSection>().Where(x => x.Data_File_Id == id && x.Parent_Data_Section_Id == 0).Select(PopulateLegacySection).ToArray();
            return legacyFile;
        }

        private async System.Threading.Tasks.Task<ResultFile> _GetLegacyFileAsync(int id)
        {
            var getLegacyFileTask = System.Threading.Tasks.Task.Run<ResultFile>(() => _database.Table<ResultFile>().FirstOrDefault(x => x.Id == id));
            // The Select is lazy, so the section query runs when Task.WhenAll enumerates it. Each
            // top-level section is then populated in its own Task.Run, in parallel with the file
            // row lookup.
            var getSectionsTask = _database.Table<ResultSection>().Where(x => x.Data_File_Id == id && x.Parent_Data_Section_Id == 0)
                .Select(x => System.Threading.Tasks.Task.Run<ResultSection>(() => PopulateLegacySection(x)));
            var getLegacySectionsTask = System.Threading.Tasks.Task.WhenAll(getSectionsTask);
            await System.Threading.Tasks.Task.WhenAll(getLegacyFileTask, getLegacySectionsTask);
            var legacyFile = await getLegacyFileTask;
            // The file row and the sections are both loaded before this check, so a missing file
            // still costs the section queries before null is returned.
            if (legacyFile == null) return null;
            legacyFile.Sections = await getLegacySectionsTask;
            return legacyFile;

        }

        /// <summary>
        /// Fills in answers by Data_Section_Id and child sections by Parent_Data_Section_Id,
        /// recursing through the children. The category is 2 when the matching FormSection has
        /// Category_Id above 1, and 1 otherwise. When no FormSection row exists, the entry falls
        /// back to 2 if it has child sections and 1 if it has none. For example, Category_Id 3
        /// gives 2.
        /// </summary>
        private ResultSection PopulateLegacySection(ResultSection emptySection)
        {
            emptySection.Answers = _database.Table<ResultAnswer>().Where(x => x.Data_Section_Id == emptySection.Id).ToArray();
            emptySection.SubSections = _database.Table<ResultSection>().Where(x => x.Parent_Data_Section_Id == emptySection.Id).Select(PopulateLegacySection).ToArray();
            Maybe<dalvaNex.Forms.FormSection> formSection = _database.Table<dalvaNex.Forms.FormSection>().FirstOrDefault(x => emptySection.Section_Id == x.Id);
            emptySection.FormSectionCategoryId = formSection
                .Map((FormSection x) => x.Category_Id > 1 ? 2 : 1)
                .GetValueOrDefault(emptySection.SubSections.Any() ? 2 : 1 );
            return emptySection;
        }

        private void _SaveFile(File file)
        {
            var legacyFile = _fileMapper.GetLegacyFromFile(file);
            _database.InsertOrReplace(legacyFile);
            // A null Sections array is treated as empty.
            foreach (var section in legacyFile.Sections ?? new ResultSection[0])
            {
                StoreSection(section);
            }
            // Unflag is reached only after every write succeeds. If a write throws, the File keeps
            // its flags.
            file.Unflag();
        }

        /// <summary>
        /// A section is written only when IsDirty is set. When it is not, its sub-sections and
        /// answers are not visited either, whatever their own flags.
        /// </summary>
        private void StoreSection(ResultSection legacySection)
        {
            if (legacySection.IsDirty)
            {
                _database.InsertOrReplace(legacySection);
                foreach (var subSection in legacySection.SubSections ?? new ResultSection[0])
                {
                    StoreSection(subSection);
                }
                foreach (var answer in legacySection.Answers ?? new ResultAnswer[0])
                {
                    StoreAnswer(answer);
                }
            }
        }

        private void StoreAnswer(ResultAnswer answer)
        {
            if (answer.IsDirty)
            {
                _database.InsertOrReplace(answer);
            }
        }

        /// <summary>
        /// Removes the cache entry, the header row and its FileIdMap row, and then every section
        /// and answer row with this Data_File_Id together with their id-map rows. Nested subfile
        /// rows carry the root file id, so they are removed as well.
        /// </summary>
        private void _FullDeleteFile(int resultFileId)
        {
            _fileDictionary.Remove(resultFileId);
            _database.Table<ResultFile>()
                .Delete(x => x.Id == resultFileId);
            _database.Table<FileIdMap>().Delete(x => x.ClientId == resultFileId);
            _database.Table<ResultSection>().Where(x => x.Data_File_Id == resultFileId)
                .ToList()
                .ForEach(x =>
                {
                    _database.Table<DataSectionIdMap>().Delete(dsim => dsim.ClientId == x.Id);
                    _database.Delete(x);
                });
            _database.Table<ResultAnswer>().Where(x => x.Data_File_Id == resultFileId)
                .ToList()
                .ForEach(x =>
                {
                    _database.Table<AnswerIdMap>().Delete(aim => aim.ClientId == x.Id);
                    _database.Delete(x);
                });
        }

        /// <summary>
        /// Works depth-first, deleting nested subfiles before this subfile's own sections. It does
        /// not touch the file cache or any ResultFile row.
        /// </summary>
        private void _DeleteSubFile(SubFile subFile)
        {
            foreach (var subsubFile in subFile.GetAllSubFiles())
            {
                _DeleteSubFile(subsubFile);
            }

            foreach (var section in subFile.Sections)
            {
                DeleteSection(section);
            }
        }

        private void DeleteSection(DataSection section)
        {
            foreach (var answer in section.Answers)
            {
                _database.Table<ResultAnswer>().Delete(x => x.Id == answer.Id);
                _database.Table<AnswerIdMap>().Delete(x => x.ClientId == answer.Id);
            }
            _database.Table<ResultSection>().Delete(x => x.Id == section.Id);
            _database.Table<DataSectionIdMap>().Delete(x => x.ClientId == section.Id);
        }

        /// <summary>
        /// Loads the whole legacy tree, but only the header row is written back, with Updated set
        /// to 2. An unknown id does nothing.
        /// </summary>
        private void _AddFileToUploadQueue(int id)
        {
            var ourFile = _GetLegacyFile(id);
            if (ourFile == null) return;
            ourFile.Updated = 2;
            _database.InsertOrReplace(ourFile);
        }

        private IEnumerable<ResultFile> _GetFileHeadersInForm(int formId, int authorId)
        {
            return _database.Table<ResultFile>().Where(x => x.Form_Id == formId && x.Author_Id == authorId).ToList();
        }

        private IEnumerable<ResultFile> _GetFileHeadersInAccount(int authorId)
        {
            return _database.Table<ResultFile>().Where(x => x.Author_Id == authorId).ToList();
        }

        /// <summary>
        /// A ServerSync value of 1 marks the answer row as synced. An unknown id does nothing.
        /// </summary>
        private void _FlagImageSynced(int clientAnswerId)
        {
            var answer = _database.Table<ResultAnswer>().FirstOrDefault(x => x.Id == clientAnswerId);
            if (answer == null) return;
            answer.ServerSync = 1;
            _database.InsertOrReplace(answer);
        }

        /// <summary>
        /// Updated 0 marks the file as synced. The whole cache is cleared, so the next GetFileById
        /// reloads every file from the database.
        /// </summary>
        private void _FlagFileSynced(int fileId)
        {
            var file = _database.Table<ResultFile>().FirstOrDefault(x => x.Id == fileId);
            if (file == null) return;
            file.Updated = 0;
            _database.InsertOrReplace(file);
            _fileDictionary.Clear();
        }
        
        private T Execute<T>(Func<T> func)
        {
            return _locker.ExecuteInLock(func, LockType.FileLock);
        }
        
        private async System.Threading.Tasks.Task<T> ExecuteAsync<T>(Func<System.Threading.Tasks.Task<T>> func)
        {
            return await _locker.ExecuteInLockAsync(func, LockType.FileLock);
        }

        /// <summary>
        /// Unlike the generic overload, this one also passes the connection to the lock service.
        /// </summary>
        private void Execute(Action func)
        {
            _locker.ExecuteInLock(func, _database, LockType.FileLock);
        }
    }
}
