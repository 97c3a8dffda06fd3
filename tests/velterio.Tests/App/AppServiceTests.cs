/*
 * Tests app services against a temporary database: a form is saved and a file created from it,
 * answered, stored and duplicated; an MD5 hash is checked against a fixed digest; and option lists
 * are read back with their parent chain. Every repository in a test is built over the same
 * TempDatabase and its Locker, so what one instance writes the next reads. The "database"
 * collection keeps these tests from running in parallel with other classes in that collection.
 */
using System;
using System.IO;
using System.Linq;
using CSharpFunctionalExtensions;
using dalvaNex.Entities;
using dalvaNex.Files;
using dalvaNex.Forms;
using sysaVia.FileFormServices;
using sysaVia.Files;
using velterio.AppServices;
using velterio.Mappers;
using velterio.Services;
using velterio.Services.Database;
using velterio.Services.Encryption;
using velterio.Tests.Persistence;
using Xunit;

namespace velterio.Tests.App
{
    /// <summary>
    /// The app services that run without App: files made and copied, the export, the password
    /// hash and a question's option lists.
    /// </summary>
    [Collection("database")]
    public class AppServiceTests : IDisposable
    {
        /// <summary>
        /// Used both as the file author and as the account that owns the saved option groups, so
        /// reads must pass the same id.
        /// </summary>
        const int AccountId = 7;
        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts with a fresh database
        /// that Dispose removes.
        /// </summary>
        readonly TempDatabase _db = new TempDatabase();

        public void Dispose() => _db.Dispose();

        /// <summary>
        /// A new repository on each call; all share the database and its locker, so no state lives
        /// in the repository itself.
        /// </summary>
        FileRepository Files() => new FileRepository(_db, new FileMapper(), _db.Locker);

        CreateFileAppService SaveFormAndService()
        {
            // Form 1 must be stored before CreateFile(1, ...) can find it; question 100 is the one
            // the duplicate test answers.
            new FormWriteRepository(_db, _db.Locker).SaveForm(new FormDefinition
            {
                Id = 1, Catalog_Id = 5, Form_Name = "Inspection", Form_Settings = "",
                Sections = new[] { new FormSection { Id = 10, Form_Id = 1, Category_Id = 1, Section_Index = 1, Section_Name = "Main", Section_Settings = "",
                    Questions = new[] { new FormQuestion { Id = 100, Section_Id = 10, Category_Id = (int)sysaVia.Forms.QuestionType.Text, Question = "Wall", Question_Index = 1, Question_Settings = "" } } } }
            }, AccountId);
            return new CreateFileAppService(new FormReadRepository(_db, new FormMapper(), _db.Locker), Files(), new CreateFileService(new ClaimIdService(_db)));
        }

        [Fact]
        public void A_file_is_created_from_a_stored_form_and_duplicated_with_its_answers_under_a_new_id()
        {
            var service = SaveFormAndService();

            var file = service.CreateFile(1, AccountId);
            file.UpdateAnswer(file.AnswerTo(100).Path, AnswerData.FromText("cracked"));
            // Saved before duplicating so the stored file carries the answer that the copy is
            // checked for.
            Files().SaveFile(file);
            var copy = service.DuplicateFile(file.Id);

            Assert.Equal(AccountId, Files().GetFileById(file.Id).AuthorId);
            Assert.NotEqual(file.Id, copy.Id);
            // Read back from the store by the copy's id, so this proves the answer was written
            // under the new id.
            Assert.Equal("cracked", Files().GetFileById(copy.Id).AnswerTo(100).Data.Text);
        }

        [Fact]
        public void The_password_hash_is_the_lowercase_hex_md5_the_server_keeps()
        {
            // Compares against a fixed lowercase hex digest; a change of casing or text encoding
            // in the service breaks the match.
            Assert.Equal("88bd7f3f7144dc842b999f87ed849937", new MD5EncryptionService().EncryptString("inspect1"));
        }

        [Fact]
        public void A_question_gets_its_list_then_the_parent_lists_and_a_list_not_held_comes_back_unavailable()
        {
            // The entity tables must exist before SaveGroups writes to them.
            EntityWriteRepository.InitialiseTables(_db);
            OptionItem Item(int id, string name, string code, int index) => new OptionItem { Id = id, Entity_Name = name, Entity_Code = code, Entity_Index = index };
            // List 303 names 302 as its parent group, which is what makes GetEntityLists return
            // both.
            new EntityWriteRepository(_db, _db.Locker).SaveGroups(AccountId, new[]
            {
                new OptionList { Id = 302, Group_Name = "Hazard", Items = new BaseEntity[] { Item(3021, "Trip", "T", 1), Item(3022, "Asbestos", "A", 2) }.ToList() },
                new OptionList { Id = 303, Group_Name = "Detail", Parent_Group_Id = 302, Items = new BaseEntity[] { Item(3031, "Loose carpet", "LC", 1) }.ToList() }
            });
            var getter = new EntityGetter(new EntityReadRepository(_db, _db.Locker));

            // Asking for 303 yields the list itself first and then its parent, so lists[1] is the
            // Hazard list.
            var lists = getter.GetEntityLists("", 303, AccountId);
            var hazards = lists[1].Items;

            Assert.Equal(new[] { 303, 302 }, lists.Select(x => x.Id));
            // An empty order keeps item index order (Trip 1, Asbestos 2), while "Name" sorts
            // alphabetically.
            Assert.Equal(new[] { "Trip", "Asbestos" }, getter.OrderOptionListItems(hazards, "").Select(x => x.Entity_Name));
            Assert.Equal(new[] { "Asbestos", "Trip" }, getter.OrderOptionListItems(hazards, "Name").Select(x => x.Entity_Name));
            // An id that no group holds comes back as one placeholder list with id -1 rather than
            // an empty result.
            Assert.Equal(-1, getter.GetEntityLists("", 999, AccountId).Single().Id);
        }
    }
}
