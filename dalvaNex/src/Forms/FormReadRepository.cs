/*
 * Reads the forms, catalogs and attachments linked to an account by joining the stored rows with
 * the account join tables. Each public method wraps a private query in Execute, which runs it
 * under LockType.FormLock, the same lock type that FormWriteRepository uses for its writes. A full
 * form is assembled from its header, sections and questions, then handed to FormMapper to become a
 * sysaVia Form.
 */
using dalvaNex.Common;
using dalvaNex.LockService;
using sysaVia.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using dalvaNex.Extensions;

namespace dalvaNex.Forms
{
    public class FormReadRepository
    {
        private readonly SQLiteConnection _database;
        private readonly FormMapper _formMapper;
        private readonly DatabaseLockService _locker;

        public FormReadRepository(
            IPlatformSqlite database,
            FormMapper formMapper,
            DatabaseLockService locker)
        {
            _database = database.Connection;
            _formMapper = formMapper;
            _locker = locker;
        }

        /// <summary>
        /// Creates only the three account join tables; the form, section, question, catalog and
        /// attachment tables are not created here.
        /// </summary>
        public static void InitialiseTables(IPlatformSqlite database)
        {
            database.Connection.CreateTableOnce<Account_Attachment>();
            database.Connection.CreateTableOnce<Account_Catalog>();
            database.Connection.CreateTableOnce<Account_Catalog_Form>();
        }

        public IEnumerable<FormAttachment> GetAttachmentsForAccount(int accountId)
        {
            return Execute(() => _GetAttachmentsForAccount(accountId));
        }

        public IEnumerable<FormAttachment> GetAttachmentsForAccountAndForm(int accountId, int formId)
        {
            return Execute(() => _GetAttachmentsForAccountAndForm(accountId, formId));
        }

        public IEnumerable<FormCatalog> GetCatalogsForAccount(int accountId)
        {
            return Execute(() => _GetCatalogsForAccount(accountId));
        }

        public IEnumerable<FormDefinition> GetAllFormHeadersForAccount(int accountId)
        {
            return Execute(() => _GetAllFormHeadersForAccount(accountId));
        }

        public IEnumerable<FormDefinition> GetFormHeadersInCatalogForAccount(int accountId, int catalogId)
        {
            return Execute(() => _GetFormHeadersInCatalogForAccount(accountId, catalogId));
        }

        public Form GetFormById(int id)
        {
            return Execute(() => _GetFormById(id));
        }

        public FormDefinition GetLegacyForm(int id)
        {
            return Execute(() => _GetLegacyForm(id));
        }

        /// <summary>
        /// Every public read goes through here, so the private methods below are only called from
        /// inside this lock.
        /// </summary>
        private T Execute<T>(Func<T> func)
        {
            return _locker.ExecuteInLock(func, LockType.FormLock);
        }

        #region unsafe

        private IEnumerable<FormAttachment> _GetAttachmentsForAccount(int accountId)
        {
            // The ? placeholder is bound to accountId by the query call rather than spliced into
            // the SQL. An attachment appears once for each matching join row.
            var query = "SELECT f.* " +
                       " FROM FormAttachment f" +
                       " INNER JOIN Account_Attachment j" +
                            " ON f.Id = j.Attachment_Id" +
                       " WHERE j.Account_Id=?";

            return _database.Query<FormAttachment>(query, accountId);
        }

        private IEnumerable<FormAttachment> _GetAttachmentsForAccountAndForm(int accountId, int formId)
        {
            // Same join as above, further limited to attachments whose Form_Id equals formId; the
            // arguments bind to the placeholders in order.
            var query = "SELECT f.* " +
                       " FROM FormAttachment f" +
                       " INNER JOIN Account_Attachment j" +
                            " ON f.Id = j.Attachment_Id" +
                       " WHERE j.Account_Id=?" +
                       " AND f.Form_Id=?";

            return _database.Query<FormAttachment>(query, accountId, formId);
        }

        private IEnumerable<FormCatalog> _GetCatalogsForAccount(int accountId)
        {
            var query = "SELECT f.* " +
                       " FROM FormCatalog f" +
                       " INNER JOIN Account_Catalog j" +
                            " ON f.Id = j.Catalog_Id" +
                       " WHERE j.Account_Id=?";

            return _database.Query<FormCatalog>(query, accountId);
        }

        private IEnumerable<FormDefinition> _GetAllFormHeadersForAccount(int accountId)
        {
            // Reads headers only: the query fills the stored columns, and Sections, which is not a
            // column, stays unset.
            var query = "SELECT f.* " +
                       " FROM FormDefinition f" +
                       " INNER JOIN Account_Catalog_Form j" +
                            " ON f.Id = j.Form_Id" +
                       " WHERE j.Account_Id=?";

            return _database.Query<FormDefinition>(query, accountId);
        }

        private IEnumerable<FormDefinition> _GetFormHeadersInCatalogForAccount(int accountId, int catalogId)
        {
            // Filters on the catalog recorded in the join row, which _SaveForm copies from the
            // form's Catalog_Id at save time.
            var query = "SELECT f.* " +
                       " FROM FormDefinition f" +
                       " INNER JOIN Account_Catalog_Form j" +
                            " ON f.Id = j.Form_Id" +
                       " WHERE j.Account_Id=?" +
                        "  AND j.Catalog_Id=?";

            return _database.Query<FormDefinition>(query, accountId, catalogId);
        }

        private Form _GetFormById(int id)
        {
            // An unknown id makes _GetLegacyForm return null, and that null is passed straight to
            // the mapper.
            var legacyForm = _GetLegacyForm(id);
            return _formMapper.ConvertFormLegacy(legacyForm);
        }

        private FormDefinition _GetLegacyForm(int id)
        {
            // Returns null when no form has this id, and in that case no sections are loaded.
            var legacyForm = _database.Table<FormDefinition>().FirstOrDefault(x => x.Id == id);
            if (legacyForm != null)
            {
                // The Where runs as SQL, and the Select then runs in memory for each row, issuing
                // one more query per section to load its questions. No ordering is applied, so
                // sections are not sorted by Section_Index.
                legacyForm.Sections = _database.Table<FormSection>().Where(x => x.Form_Id == legacyForm.Id).Select(x => PopulateLegacySection(x)).ToArray();
            }

            return legacyForm;
        }

        private FormSection PopulateLegacySection(FormSection section)
        {
            // Replaces any Questions already set on the section with the stored ones.
            section.Questions = _database.Table<FormQuestion>().Where(x => x.Section_Id == section.Id).ToArray();

            return section;
        }
        #endregion
    }
}
