/*
 * Saves forms, catalogs and attachments for an account and removes an account's links to them.
 * Every public method runs its work through Execute under LockType.FormLock. Saving writes the
 * entity with InsertOrReplace and replaces the account's join row, so the account ends with one
 * link per entity. Saving a form first deletes the stored form with all its sections and
 * questions, then writes the new tree, so parts absent from the new definition do not remain.
 */
using CSharpFunctionalExtensions;
using dalvaNex.Common;
using dalvaNex.LockService;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace dalvaNex.Forms
{
    public class FormWriteRepository
    {
        private readonly SQLiteConnection _database;
        private readonly DatabaseLockService _locker;

        public FormWriteRepository(
            IPlatformSqlite database,
            DatabaseLockService locker)
        {
            _database = database.Connection;
            _locker = locker;
        }

        private void Execute(Action func)
        {
            _locker.ExecuteInLock(func, _database, LockType.FormLock);
        }

        #region public methods
        public void SaveForms(IEnumerable<FormDefinition> forms, int accountId)
        {
            // The whole batch runs under one lock call. An exception from one item, such as an Id
            // below 1, stops the items after it.
            Execute(() => forms.ToList().ForEach(x=>_SaveForm(x, accountId)));
        }

        public void SaveCatalogs(IEnumerable<FormCatalog> catalogs, int accountId)
        {
            Execute(() => catalogs.ToList().ForEach(x => _SaveCatalog(x, accountId)));
        }

        public void SaveAttachments(IEnumerable<FormAttachment> attachments, int accountId)
        {
            Execute(() => attachments.ToList().ForEach(x => _SaveAttachment(x, accountId)));
        }

        public void DeleteFormJoins(IEnumerable<FormDefinition> negIdForms, int accountId)
        {
            // Callers pass items whose Id is the negative of the one to unlink. For example, a
            // form with Id -42 removes this account's join row for form 42. Only join rows are
            // removed; the form rows stay.
            Execute(() => negIdForms.ToList().ForEach(x => DeleteAccountForm(accountId, -x.Id)));
        }

        public void DeleteCatalogJoins(IEnumerable<FormCatalog> negIdCatalogs, int accountId)
        {
            Execute(() => negIdCatalogs.ToList().ForEach(x => DeleteAccountCatalog(accountId, -x.Id)));
        }

        public void DeleteAttachmentJoins(IEnumerable<FormAttachment> negIdAttachments, int accountId)
        {
            Execute(() => negIdAttachments.ToList().ForEach(x => DeleteAccountAttachment(accountId, -x.Id)));
        }

        public void SaveForm(FormDefinition form, int accountId)
        {
            Execute(() => _SaveForm(form, accountId));
        }

        public void SaveAttachment(FormAttachment attachment, int accountId)
        {
            Execute(() => _SaveAttachment(attachment, accountId));
        }

        public void SaveCatalog(FormCatalog catalog, int accountId)
        {
            Execute(() => _SaveCatalog(catalog, accountId));
        }

        #endregion

        #region unsafe
        private void DeleteAccountForm(int accountId, int formId)
        {
            // ToList reads every matching join row before any is deleted, so deleting does not
            // happen while the query is still being read, and duplicates are all removed.
            _database.Table<Account_Catalog_Form>().
                Where(x => x.Account_Id == accountId && x.Form_Id == formId).ToList().
                ForEach(x => _database.Delete(x));
        }

        private void DeleteAccountCatalog(int accountId, int catalogId)
        {
            _database.Table<Account_Catalog>().
                Where(x => x.Account_Id == accountId && x.Catalog_Id == catalogId).ToList().
                ForEach(x => _database.Delete(x));
        }

        private void DeleteAccountAttachment(int accountId, int attachmentId)
        {
            _database.Table<Account_Attachment>().
                Where(x => x.Account_Id == accountId && x.Attachment_Id == attachmentId).ToList().
                ForEach(x => _database.Delete(x));
        }

        private void _SaveAttachment(FormAttachment attachment, int accountId)
        {
            // Removing and then inserting leaves exactly one join row for this account and
            // attachment. Unlike the other save methods, no Id check is made here.
            DeleteAccountAttachment(accountId, attachment.Id);

            _database.Insert(new Account_Attachment { Account_Id = accountId, Attachment_Id = attachment.Id });

            // When bytes are present, the incoming attachment is stored as it is. When Attachment
            // is null, a stored row with the same Id and Attachment_Settings is written back,
            // keeping its bytes; if none matches, the incoming attachment is stored without bytes.
            var toSave = attachment.Attachment != null ? attachment : _database.Table<FormAttachment>().Where(x => x.Id == attachment.Id && x.Attachment_Settings == attachment.Attachment_Settings).DefaultIfEmpty(attachment).FirstOrDefault();
            _database.InsertOrReplace(toSave);
        }

        private void _SaveCatalog(FormCatalog catalog, int accountId)
        {
            // The check comes before any write, so a rejected catalog leaves the database
            // untouched. Forms is not saved.
            if(catalog.Id < 1)
            {
                throw new ArgumentException("The input catalog could not be saved to database because it did not have an Id");
            }

            DeleteAccountCatalog(accountId, catalog.Id);

            _database.Insert(new Account_Catalog { Account_Id = accountId, Catalog_Id = catalog.Id });
            _database.InsertOrReplace(catalog);

        }

        private void _SaveForm(FormDefinition form, int accountId)
        {
            if (form.Id < 1)
            {
                throw new ArgumentException("The input form could not be saved to database because it did not have an Id");
            }

            // Only this account's join is removed, but FullDeleteForm below removes the shared
            // form rows, which are written again at the end.
            DeleteAccountForm(accountId, form.Id);

            FullDeleteForm(form.Id);

            _database.Insert(new Account_Catalog_Form { Account_Id = accountId, Form_Id = form.Id, Catalog_Id = form.Catalog_Id });

            // Sections must not be null, and each section's Form_Id is stored as given. An Id
            // below 1 in any section or question throws only after the earlier deletes and inserts
            // of this save have been issued.
            form.Sections.ToList().ForEach(x => SaveSection(x));

            _database.InsertOrReplace(form);
        }

        private void SaveSection(FormSection section)
        {
            if (section.Id < 1)
            {
                throw new ArgumentException("The input section could not be saved to database because it did not have an Id");
            }

            // Questions are written before their section, and each must have an Id of at least 1.
            section.Questions.ToList().ForEach(x => SaveQuestion(x));

            _database.InsertOrReplace(section);
        }

        private void SaveQuestion(FormQuestion question)
        {
            if (question.Id < 1)
            {
                throw new ArgumentException("The input question could not be saved to database because it did not have an Id");
            }

            _database.InsertOrReplace(question);
        }

        private void FullDeleteForm(int formId)
        {
            if (formId < 1) return;

            // Find gives null for a missing form, which converts to an empty Maybe, so both
            // Execute calls then do nothing.
            Maybe<FormDefinition> form = _database.Find<FormDefinition>(formId);

            // Sections and their questions are deleted before the form row itself.
            form.Execute(x => DeleteSectionsInForm(x.Id));
            form.Execute(x => _database.Delete(x));

        }

        private void DeleteSectionsInForm(int formId)
        {
            _database.Table<FormSection>().Where(x => x.Form_Id == formId).ToList().ForEach(x =>
            {
                DeleteQuestionsInSection(x.Id);

                _database.Delete(x);
            });
        }

        private void DeleteQuestionsInSection(int sectionId)
        {
            _database.Table<FormQuestion>().Where(x => x.Section_Id == sectionId).ToList().ForEach(x => _database.Delete(x));
        }
        #endregion
    }
}
