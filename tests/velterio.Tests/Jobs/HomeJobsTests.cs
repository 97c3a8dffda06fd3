using System.IO;
using System.Linq;
using velterio.Tests.Network;
using Xunit;

namespace velterio.Tests.Jobs
{
    [Collection("server")]
    public class HomeJobsTests
    {
        public HomeJobsTests(ServerFixture server)
        {
        }

        /// <summary>
        /// Download all with progress fills the database and Home shows the
        /// catalogs; in Documents one attachment is downloaded and opens on ImageViewPage, the
        /// other comes with "Download All Documents" and opens as a PDF; the list sorts and
        /// searches, and hiding the catalogue takes it off Home. In a catalog the forms are
        /// searched, sorted and one made a favourite. A form missing on the device shows on the
        /// update badge at the next start, and Update fetches a form changed since an older sync.
        /// </summary>
        [Fact]
        public void Download_all_shows_the_catalogs_whose_documents_open_and_forms_are_browsed_and_updates_show_on_the_badge()
        {
            var session = new HostSession();
            var shown = session.Run(HostSession.LogIn.Concat(new[] {
                "tap 3", "answer Maybe Later", "tap 6", "tap 4", "answer Name", "tap 6", "answer 1", "answer 1", "tap 6", "back",
                "tap 2", "answer Download All Documents", "answer 1", "tap 5", "type 3 plan", "tap 2", "answer Hide Catalogue",
                "tap 5", "type 4 quick", "type 4 ", "tap 5", "answer Index", "tap 7", "answer Add to Favourites" }).ToArray());

            Assert.Contains("Downloading Catalogs", shown);
            Assert.Contains("5. tap area \"Site Inspections\"\n  6. tap area \"Documents\"", shown);
            var documents = HostSession.From(shown, "AttachmentView");
            Assert.Contains("5. row \"Inspection guide\"\n  6. row \"Site plan\"", documents);
            Assert.Contains("[alert] Download Complete: Please tap Site plan again", documents);
            Assert.Contains("== ImageViewPage", documents);
            Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(session.Folder, "files", "PDF", "Inspection guide.pdf")));
            Assert.Contains("search \"plan\" (   Files)\n  4. button [Sort By]\n  5. row \"Site plan\"\n>", documents);
            var home = HostSession.From(documents, "HomeView");
            Assert.DoesNotContain("Documents", home.Substring(0, home.IndexOf("== CatalogView")));
            var catalog = HostSession.From(home, "CatalogView");
            Assert.Contains("search \"quick\" (   Forms)\n  5. button [Sort By]\n  6. row \"Quick Check\"\n      7. image [menu.png]\n>", catalog);
            Assert.Contains("6. row \"Site Inspection\"\n      7. image [menu.png]\n  8. row \"Quick Check\"", catalog);
            using (var db = session.Database())
            {
                Assert.Equal(new[] { 33, 101, 102, 103 }, db.QueryScalars<int>("select Id from FormDefinition order by Id"));
                Assert.Equal(new[] { 301, 302, 303 }, db.QueryScalars<int>("select Id from OptionList order by Id"));
                Assert.Equal(new[] { 731, 732 }, db.QueryScalars<int>("select Id from Asset_ order by Id"));
                Assert.Equal(0, db.ExecuteScalar<int>("select count(*) from FormAttachment where Attachment is null"));
                Assert.Equal("101", db.ExecuteScalar<string>("select FavouriteFormIDs from LocalAccount"));
                db.Execute("delete from FormDefinition where Id = 103");
                db.Execute("update FormDefinition set Form_Brief = ? where Id = 102", "old");
            }

            shown = session.Run("show");

            Assert.Contains("3. image [CheckUpdates.png]\n  4. label \"1\"", shown);
            using (var db = session.Database())
            {
                Assert.Equal(1, db.ExecuteScalar<int>("select NumDownloadableUpdates from LocalAccount"));
                db.Execute("update LocalAccount set LastSyncWithServer = ?", new System.DateTime(2025, 1, 1).Ticks);
            }

            session.Run("tap 3", "answer Update");

            using (var db = session.Database())
                Assert.Equal("A short walk-through", db.ExecuteScalar<string>("select Form_Brief from FormDefinition where Id = 102"));
        }

        /// <summary>A notification received is handled and kept.</summary>
        [Fact]
        public void A_received_notification_is_kept()
        {
            var session = new HostSession();
            session.Run("notify Closed title=Closed message=Gate-locked fromId=5 accountId=42");

            using var db = session.Database();
            var kept = db.Query<dalvaNex.Notifications.StoredNotification>("select * from StoredNotification").Single();
            Assert.Equal(("Closed", "Gate-locked", 5, 42), (kept.Title, kept.Message, kept.FromId, kept.AccountId));
        }

        /// <summary>The developer menu's mock error goes through IErrorLogger to App Center's crashes.log.</summary>
        [Fact]
        public void An_error_reported_goes_to_the_crash_log()
        {
            var session = new HostSession();
            session.Run(HostSession.LogIn.Concat(new[] { "tap 1", "tap 1", "tap 1", "tap 1", "tap 1", "tap 1", "tap 1", "tap 7" }).ToArray());

            var log = File.ReadAllText(Path.Combine(session.Folder, "files", "crashes.log"));
            Assert.Contains("System.IndexOutOfRangeException", log);
            Assert.Contains("functionName = SetValuesInArray", log);
        }
    }
}
