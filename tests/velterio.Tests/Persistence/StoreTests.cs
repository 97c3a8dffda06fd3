/*
 * Round-trips the app's SQLite repositories through a TempDatabase. xUnit makes a new class
 * instance for each test, so every test gets an empty database file that Dispose closes and
 * deletes. SaveAndReadForm writes a form whose repeatable section holds a nested repeatable one,
 * and SaveFilledFile builds and saves a file answering questions at all three levels. The tests
 * save data, read it back through separate reader classes, and check ids, nesting and deletion.
 * Further tests cover server id maps, accounts, autolock times and offline maps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using alveTo.OfflineMaps;
using dalvaNex.Accounts;
using dalvaNex.Files;
using dalvaNex.Forms;
using dalvaNex.OfflineMaps;
using dalvaNex.OnlineFiles;
using dalvaNex.StartupActions;
using sysaVia.Authentication;
using sysaVia.FileFormServices;
using sysaVia.Files;
using sysaVia.Forms;
using valdeLio.Automations;
using Xunit;
using static velterio.Tests.TestForms;
using File = sysaVia.Files.File;

namespace velterio.Tests.Persistence
{
    /// <summary>
    /// Shares the collection with every class using TempDatabase, so no two run at once while the
    /// unlocked static record of created tables is updated.
    /// </summary>
    [Collection("database")]
    public class StoreTests : IDisposable
    {
        /// <summary>
        /// The same account saves the form, owns the files and lists the catalog's form headers.
        /// </summary>
        const int AccountId = 7;
        readonly TempDatabase _db = new TempDatabase();

        public void Dispose() => _db.Dispose();

        /// <summary>
        /// Form 1: single section 10 (questions 100, and 101 which is not copied on duplication),
        /// repeatable section 20 (question 200, and 201 holding the nested repeatable section 30).
        /// </summary>
        Form SaveAndReadForm()
        {
            // A section's index equals its id, and its Form_Id is always 1; as the first test
            // shows, category 1 reads back as a single section and 2 as a repeatable one.
            FormSection Section(int id, int category, string settings, params FormQuestion[] questions) =>
                new FormSection { Id = id, Form_Id = 1, Category_Id = category, Section_Index = id, Section_Name = "S" + id, Section_Settings = settings, Questions = questions };
            // The question's category is its QuestionType cast to int, which is how the type is
            // stored.
            FormQuestion Question(int id, int sectionId, QuestionType type, string settings = "") =>
                new FormQuestion { Id = id, Section_Id = sectionId, Category_Id = (int)type, Question = "Question " + id, Question_Index = id, Question_Settings = settings };

            // The form is saved through the write repository and read back through a separate read
            // repository, so what the tests see comes from the database, not from memory.
            new FormWriteRepository(_db, _db.Locker).SaveForm(new FormDefinition
            {
                Id = 1, Catalog_Id = 5, Form_Name = "Inspection", Form_Settings = "[ARQ]",
                Sections = new[]
                {
                    Section(10, 1, "", Question(100, 10, QuestionType.Text), Question(101, 10, QuestionType.Text, "[DND][DEFAULT=none]")),
                    Section(20, 2, "", Question(200, 20, QuestionType.Text), Question(201, 20, QuestionType.SubformPlaceholder, "[SUBFORM=30]")),
                    Section(30, 2, "[SIS]", Question(300, 30, QuestionType.Text))
                }
            }, AccountId);
            // Id 1 matches the definition saved above.
            return new FormReadRepository(_db, new FormMapper(), _db.Locker).GetFormById(1);
        }

        /// <summary>
        /// A new repository each time; all state lives in the database.
        /// </summary>
        FileRepository Files() => new FileRepository(_db, new FileMapper(), _db.Locker);

        /// <summary>
        /// A file named "Site A" with answers in its own section, in a sub-file and in a sub-file
        /// of that sub-file, saved.
        /// </summary>
        (Form form, File file) SaveFilledFile()
        {
            var form = SaveAndReadForm();
            var service = new CreateFileService(new ClaimIdService(_db));
            // Ids are claimed from the database, so a later DuplicateFile gets ids that differ
            // from these.
            var file = service.CreateFile(form, AccountId);
            file.ManualRenameFile("Site A");
            // A sub-file for repeatable section 20, placed under the file's root path.
            var sub = service.CreateSubFile(form.RepeatableSections.Single(), file.Path);
            var containers = new SetFileContainerService();
            // Run once before and once after AddSubFile, so the second pass also sees the added
            // sub-file before the nested one goes under it.
            containers.SetUnsetFileContainers(file, form);
            file.AddSubFile(file.Path, sub);
            containers.SetUnsetFileContainers(file, form);
            // A sub-file for section 30, placed under the first sub-file's path, so the file is
            // three levels deep.
            var nested = service.CreateSubFile(form.RepeatableSections.Single().RepeatableSections.Single(), sub.Path);
            file.AddSubFile(sub.Path, nested);
            // One answer per level: 100 and 101 in the file itself, 200 in the sub-file, 300 in
            // the nested one. AnswerTo needs exactly one answer path per question, which holds
            // because each repeatable section has one sub-file.
            foreach (var (question, text) in new[] { (100, "north wall"), (101, "dry"), (200, "crack"), (300, "deep") })
                file.UpdateAnswer(file.AnswerTo(question).Path, AnswerData.FromText(text));
            // Nothing is written before this single SaveFile, so it has to store the whole tree.
            Files().SaveFile(file);
            return (form, file);
        }

        [Fact]
        public void A_saved_form_is_read_back_as_a_form_with_its_sections_nested_by_their_sub_form_questions()
        {
            var form = SaveAndReadForm();

            Assert.Equal("Inspection", form.Name);
            Assert.Equal(new[] { 100, 101 }, form.SingleSections.Single().Questions.Select(x => x.Id));
            var repeatable = form.RepeatableSections.Single();
            Assert.Equal(20, repeatable.Id);
            Assert.Equal(30, repeatable.RepeatableSections.Single().Id);
            // The sub-form id is parsed from the "[SUBFORM=30]" settings of question 201.
            Assert.Equal(30, form.TryGetQuestion(201).Value.Settings.SubFormId);
            // Catalog 5 for account 7 holds only form 1.
            Assert.Equal(new[] { 1 }, new FormReadRepository(_db, new FormMapper(), _db.Locker).GetFormHeadersInCatalogForAccount(AccountId, 5).Select(x => x.Id));
        }

        [Fact]
        public void A_file_is_saved_read_back_whole_with_its_sub_files_and_deleted_with_its_rows()
        {
            var (_, file) = SaveFilledFile();
            // Answer ids are collected before the delete, because afterwards nothing links them to
            // the file.
            var ids = _db.Connection.Table<ResultAnswer>().Where(x => x.Data_File_Id == file.Id).Select(x => x.Id).ToList();

            var read = Files().GetFileById(file.Id);

            Assert.Equal("Site A", read.FileName.Name);
            Assert.Equal("north wall", read.AnswerTo(100).Data.Text);
            var sub = read.GetAllSubFiles().Single();
            Assert.Equal(20, sub.SectionId);
            Assert.Equal("crack", read.AnswerTo(200).Data.Text);
            Assert.Equal(30, sub.GetAllSubFiles().Single().SectionId);
            Assert.Equal("deep", read.AnswerTo(300).Data.Text);
            // Sorted on both sides, since the read order of sections need not match the save
            // order.
            Assert.Equal(file.CascadeGetAllDataSections().Select(x => x.Id).OrderBy(x => x), read.CascadeGetAllDataSections().Select(x => x.Id).OrderBy(x => x));

            Files().FullDeleteFile(file.Id);

            // After a full delete the legacy lookup returns null instead of throwing.
            Assert.Null(Files().GetLegacyFile(file.Id));
            Assert.DoesNotContain(_db.Connection.Table<ResultAnswer>().ToList(), x => ids.Contains(x.Id));
            Assert.DoesNotContain(_db.Connection.Table<ResultSection>().ToList(), x => x.Data_File_Id == file.Id);
        }

        [Fact]
        public void A_duplicated_file_is_saved_under_new_ids_with_the_answers_copied_but_for_those_not_to_duplicate()
        {
            var (form, file) = SaveFilledFile();

            // The copy claims its ids from the same database as the original.
            var copy = new CreateFileService(new ClaimIdService(_db)).DuplicateFile(form, file);
            Files().SaveFile(copy);
            var read = Files().GetFileById(copy.Id);

            Assert.NotEqual(file.Id, read.Id);
            Assert.Equal("COPY: Site A", read.FileName.Name);
            Assert.Equal("north wall", read.AnswerTo(100).Data.Text);
            // Question 101 is not copied, so the copy holds its default "none", not "dry".
            Assert.Equal("none", read.AnswerTo(101).Data.Text);
            Assert.Equal("deep", read.AnswerTo(300).Data.Text);
            // No section id is shared, so every section got a new id.
            Assert.Empty(read.CascadeGetAllDataSections().Select(x => x.Id).Intersect(file.CascadeGetAllDataSections().Select(x => x.Id)));
            // Reads the original again to show duplication left its answer unchanged.
            Assert.Equal("dry", Files().GetFileById(file.Id).AnswerTo(101).Data.Text);
        }

        [Fact]
        public void Server_ids_written_for_a_file_its_section_and_answer_are_read_back_linked_to_the_file()
        {
            var (_, file) = SaveFilledFile();
            // Single holds because SaveFilledFile's file has one section of its own.
            var section = file.Sections.Single();
            var answer = file.AnswerTo(100);
            var writer = new ServerFileIdWriteRepository(_db, _db.Locker);
            var syncTime = new DateTime(2024, 3, 1, 9, 30, 0);

            writer.UpdateFileServerId(file.Id, 500);
            writer.UpdateResultSectionServerId(section.Id, 600);
            writer.UpdateResultAnswerServerId(answer.Id, 700);
            writer.UpdateLastImageServerSync(answer.Id, syncTime);
            var reader = new ServerFileIdReadRepository(_db, _db.Locker);
            // Value throws if the file has no id bag, so reaching the asserts proves one was
            // found.
            var map = reader.GetFileIdBag(file.Id).Value;

            Assert.Equal(500, map.ServerId);
            var sectionMap = map.SectionIdBags.Single();
            // Single: the one section given a server id is the only one in the bag.
            Assert.Equal((section.Id, 600), (sectionMap.ClientId, sectionMap.ServerId));
            var answerMap = sectionMap.AnswerIdBags.Single();
            Assert.Equal((answer.Id, 700), (answerMap.ClientId, answerMap.ServerId));
            Assert.Equal(syncTime, reader.GetImageSyncTime(answer.Id).Value);
            // An id far above any this test saved has no bag, so the lookup returns no value.
            Assert.True(reader.GetFileIdBag(file.Id + 1000).HasNoValue);
        }

        [Fact]
        public void An_account_is_saved_and_read_back_with_its_favourites_and_pending_updates()
        {
            var repository = new AccountRepository(_db, new AccountMapper(), _db.Locker);
            // Positional arguments; the asserts below show login "ann", business 3 and account id
            // 42.
            var account = new Account(42, 3, "cfg", "bag", 9, "key", "a@b.c", 1, "0400", 2, null, "Ann", 4, 1, "ann", "pw");
            account.Login();
            account.AddFavourite(12);
            account.AddFavourite(15);
            // Keeps the current login state and favourites and replaces only the pending updates:
            // the seven arrays hold 2+1+0+1+0+0+2 = 6 ids, which NumUpdates reports below.
            account.SetFromOldData(account.IsLoggedIn, account.LastLogin, account.LastSync, account.FavouriteFormIds,
                new AvailableUpdates(new[] { 1, 2 }, new[] { 3 }, new int[0], new[] { 4 }, new int[0], new int[0], new[] { 5, 6 }));

            repository.SaveAccount(account);
            var read = repository.TryGetAccount(42).Value;

            Assert.Equal(("ann", "Ann", 3), (read.User_Login, read.Preferred_Name, read.Business_Id));
            Assert.True(read.IsLoggedIn);
            Assert.Equal(new[] { 12, 15 }, read.FavouriteFormIds);
            // Compares whole AvailableUpdates values, so all seven lists must come back equal.
            Assert.Equal(account.AvailableUpdates, read.AvailableUpdates);
            Assert.Equal(6, read.NumUpdates);
            Assert.Single(repository.GetAllAccounts());
            Assert.True(repository.TryGetAccount(43).HasNoValue);
        }

        [Fact]
        public void Only_files_whose_autolock_time_has_passed_are_due_and_a_locked_file_is_no_longer_due()
        {
            var repository = new StartupActionRepository(_db);
            var now = new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc);
            // File 1 was due an hour ago and file 2 is due in an hour.
            repository.SaveFileToAutolock(1, now.AddHours(-1));
            repository.SaveFileToAutolock(2, now.AddHours(1));
            // File 3 is saved twice; the second time, five minutes ago, replaces the first, which
            // is why it counts as due.
            repository.SaveFileToAutolock(3, now.AddHours(2));
            repository.SaveFileToAutolock(3, now.AddMinutes(-5));

            // Only ids whose time is at or before now come back: 1 and 3, sorted because the order
            // is not fixed.
            Assert.Equal(new[] { 1, 3 }, repository.GetFileIdsToLock(now).OrderBy(x => x));

            // Marking file 1 locked removes it from the due list.
            repository.OnFileAutolocked(1);

            Assert.Equal(new[] { 3 }, repository.GetFileIdsToLock(now));
        }

        /// <summary>
        /// Every tile is at zoom 12 and holds the given bytes in a memory stream.
        /// </summary>
        static DownloadedTile Tile(double x, double y, params byte[] data) => new DownloadedTile(new TileInfo { PosX = x, PosY = y, Zoom = 12 }, new MemoryStream(data));

        [Fact]
        public void An_offline_map_is_saved_listed_read_back_whole_and_deleted()
        {
            var repository = new DomainOfflineMapRepository(new OfflineMapRepository(_db, _db.Locker), new GeoToDatabaseMapper());
            var time = new DateTime(2024, 6, 1, 8, 0, 0);
            // The order SaveOfflineMapViewModel passes: min latitude, min longitude, max longitude, max latitude.
            var bounds = new Bounds(-33.9, 151.1, 151.3, -33.7);

            // Two tiles of 3 and 2 bytes, so the download size is 5.
            repository.SaveMap(new SavedMap("Harbour", MapType.Satellite, bounds, new List<DownloadedTile> { Tile(1, 2, 1, 2, 3), Tile(1, 3, 4, 5) }, 14, time));
            var header = repository.GetMapHeaders().Single();
            var map = repository.GetFullMap("Harbour");

            // The header keeps the map type as an int.
            Assert.Equal(("Harbour", time, (int)MapType.Satellite, 5L), (header.MapName, header.TimeOfDownload, header.MapType, header.DownloadSize));
            Assert.Equal((MapType.Satellite, 14, 5L), (map.MapType, map.Zoom, map.DownloadSize));
            // Top comes from the fourth constructor argument, Right the third, Left the second and
            // Bottom the first.
            Assert.Equal((-33.7, 151.3, 151.1, -33.9), (map.Bounds.Top, map.Bounds.Right, map.Bounds.Left, map.Bounds.Bottom));
            // The tile is found by comparing TileInfo values.
            Assert.Equal(new byte[] { 4, 5 }, map.Tiles.Single(x => x.Info == new TileInfo { PosX = 1, PosY = 3, Zoom = 12 }).Data.ToArray());

            repository.DeleteMap("Harbour");

            Assert.Empty(repository.GetMapHeaders());
            // Once the map is deleted, GetFullMap returns null.
            Assert.Null(repository.GetFullMap("Harbour"));
        }

        [Fact]
        public void Saving_a_map_again_keeps_one_row_per_tile_and_another_map_keeps_its_own_copy_of_a_shared_tile()
        {
            var repository = new DomainOfflineMapRepository(new OfflineMapRepository(_db, _db.Locker), new GeoToDatabaseMapper());
            var bounds = new Bounds(1, 1, 2, 2);
            var harbour = new SavedMap("Harbour", MapType.Street, bounds, new List<DownloadedTile> { Tile(1, 2, 7), Tile(1, 3, 8) }, 14, DateTime.UtcNow);

            repository.SaveMap(harbour);
            // Saving the same map again must not duplicate its tile rows.
            repository.SaveMap(harbour);
            // Bridge has a tile at Harbour's position (1, 2) but with byte 9.
            repository.SaveMap(new SavedMap("Bridge", MapType.Street, bounds, new List<DownloadedTile> { Tile(1, 2, 9) }, 14, DateTime.UtcNow));

            // Still 2 rows for Harbour after two saves.
            Assert.Equal(2, _db.Connection.Table<StoredTile>().Count(x => x.MapName == "Harbour"));
            // Harbour keeps its own byte 7 at the shared position, not Bridge's 9.
            Assert.Equal(new byte[] { 7 }, repository.GetFullMap("Harbour").Tiles.Single(x => x.Info.PosY == 2).Data.ToArray());
            repository.DeleteMap("Bridge");
            // Deleting Bridge leaves both of Harbour's tiles, including its copy of the shared
            // one.
            Assert.Equal(2, repository.GetFullMap("Harbour").Tiles.Count);
        }
    }
}
