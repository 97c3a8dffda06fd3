using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using dalvaNex.Files;
using dalvaNex.Forms;
using velterio.Tests.Network;
using Xunit;

namespace velterio.Tests.Jobs
{
    /// <summary>
    /// The jobs on files, run from the host's start against the back end's stand-in: sub-forms,
    /// the file menus, uploads and their queue, all results, the main and developer menus.
    /// </summary>
    [Collection("server")]
    public class FileJobsTests
    {
        readonly ServerFixture _server;

        public FileJobsTests(ServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// The session run on a thread of its own while the test awaits it, so no thread of the
        /// pool waits on it and the console sees the pool quiet once a line's work is done.
        /// </summary>
        static Task<string> RunAsync(HostSession session, string[] lines) =>
            Task.Factory.StartNew(() => session.Run(lines), TaskCreationOptions.LongRunning);

        /// <summary>Logged in, everything downloaded, the Site Inspection form's files on ResultsView.</summary>
        static readonly string[] ToSiteInspection = HostSession.LogIn.Concat(new[] { "tap 3", "answer Okay", "tap 5", "tap 8" }).ToArray();

        /// <summary>
        /// A defect added from its Cat2 cell opens on ObjectPage; its Cat3 cell opens
        /// Cat3SubFormPage, whose "+" adds an action with its calculation; the defect duplicated
        /// and the copy deleted leave the one defect with its action.
        /// </summary>
        [Fact]
        public async Task Sub_files_are_added_through_their_cells_duplicated_and_deleted()
        {
            var session = new HostSession();
            var shown = await RunAsync(session, ToSiteInspection.Concat(new[]
            {
                "tap 2", "type 7 2", "tap 63", "type 9 Cracked wall", "tap 14", "tap 4", "type 6 Patch", "type 8 100",
                "tap 1", "tap 1", "tap 3", "tap 4", "answer Delete"
            }).ToArray());

            Assert.Contains("label \"110\"", HostSession.From(shown, "ObjectPage"));
            Assert.Contains("tap area \"1 - Patch\"", HostSession.From(shown, "Cat3SubFormPage"));
            Assert.Contains("tap area \"Defect actions | Records - 1 \"", shown);
            Assert.StartsWith("== FormPage", HostSession.From(shown, "ObjectPage").Split("> answer Delete").Last().Trim());
            using var db = session.Database();
            var subFiles = db.Table<ResultSection>().Where(x => x.Section_Id != 1001).ToList();
            Assert.Equal(new[] { ("Cracked wall", 1002), ("Patch", 1003) }, subFiles.Select(x => (x.Name, x.Section_Id)));
            Assert.Equal(subFiles[0].Id, subFiles[1].Parent_Data_Section_Id);
            Assert.Equal("110", db.Table<ResultAnswer>().Single(x => x.Question_Id == 303).Answer);
        }

        /// <summary>
        /// On ResultsView a file renamed, duplicated and exported, the copy locked
        /// and opened with its answers, a counter's among them, then deleted in edit mode; a
        /// Quick Check file made; both forms' files on AllResultsView, one renamed there, the
        /// unfinished one refused by its name and locked as one of many, the finished
        /// one sent as one of many and found at the server.
        /// </summary>
        [Fact]
        public async Task Files_are_renamed_duplicated_exported_deleted_locked_and_sent_from_both_result_lists()
        {
            var name = "Site " + Guid.NewGuid().ToString("N").Substring(0, 8);
            var session = new HostSession();
            var shown = await RunAsync(session, ToSiteInspection.Concat(new[]
            {
                "tap 2", "type 7 3", "tap 59", "answer Workers", "tap 63", "tap 1", "tap 9", "answer Rename", "answer Site A", "tap 9", "answer Duplicate", "answer Duplicate",
                "tap 9", "answer Finish/Lock", "answer Lock", "tap 7", "tap 1", "tap 12", "answer Export", "answer Okay", "tap 3", "answer Edit", "tap 8", "tap 17", "answer d",
                "back", "tap 6", "tap 2", "type 6 Roof", "tap 1", "back", "back", "tap 1", "tap 21",
                "tap 11", "answer Rename", "answer " + name, "tap 2", "answer Edit", "tap 11", "answer Okay",
                "tap 7", "tap 13", "tap 10", "tap 14", "answer Lock"
            }).ToArray());

            Assert.Contains("row \"COPY: Site A\"", HostSession.From(shown, "ResultsView"));
            var locked = shown.Split("> answer Lock")[1].Split("> tap 1")[0];
            Assert.DoesNotContain("Unable to Load File", locked);
            Assert.Contains("label \"COPY: Site A\"", HostSession.From(locked, "FormPage"));
            Assert.Contains("editor \"3\"", locked);
            Assert.Matches("label \"Workers\"\n.*\n.*label \"1\"", locked);
            var all = HostSession.From(shown, "AllResultsView");
            Assert.Contains("row \"Site A\"", all);
            Assert.Contains($"row \"{name}\"", all);
            Assert.Matches("You cannot upload the file '\\d+ \\w+ [^']+' until 2 question", all);
            var xml = System.Xml.Linq.XDocument.Load(Path.Combine(session.Folder, "external", "VelteRio_Files", "Site A.xml"));
            Assert.Contains(xml.Descendants(), x => x.Name.LocalName == "Answer" && x.Value == "3");
            using var db = session.Database();
            Assert.Equal(new[] { (name, 101, 0, 0), ("Roof", 102, 2, 1) },
                db.Table<ResultFile>().ToList().OrderBy(x => x.Form_Id).Select(x => (x.Form_Id == 101 ? x.File_Name : "Roof", x.Form_Id, x.Status_Id, x.Updated)));
            Assert.Contains(await _server.UploadsAsync(), x => x.Closed && x.File.File_Name == name);
        }

        /// <summary>
        /// A finished file submitted from FormPage while offline is queued and sent when the
        /// network returns; another sent with the rest of its catalog from CatalogView's menu.
        /// </summary>
        [Fact]
        public async Task A_file_submitted_offline_is_queued_and_sent_when_online_and_a_catalog_is_sent_from_its_menu()
        {
            var (queued, catalog) = ("Queued " + Guid.NewGuid().ToString("N").Substring(0, 8), "Catalog " + Guid.NewGuid().ToString("N").Substring(0, 8));
            var session = new HostSession();
            var shown = await RunAsync(session, ToSiteInspection.Concat(new[]
            {
                "tap 2", "type 7 2", "tap 1", "tap 9", "answer Rename", "answer " + queued, "tap 7",
                "offline", "tap 64", "answer Upload", "answer OK", "online",
                "tap 1", "tap 2", "type 7 1", "tap 1", "tap 9", "answer Rename", "answer " + catalog,
                "back", "tap 2", "answer Upload All Files In Catalog", "answer Upload"
            }).ToArray());

            Assert.Contains("has been queued to automatically upload", shown.Substring(shown.IndexOf("> offline", StringComparison.Ordinal)));
            using var db = session.Database();
            Assert.Equal(new[] { 0, 0 }, db.Table<ResultFile>().ToList().Select(x => x.Updated));
            var uploads = (await _server.UploadsAsync()).Where(x => x.Closed).Select(x => x.File.File_Name).ToList();
            Assert.Contains(queued, uploads);
            Assert.Contains(catalog, uploads);
        }

        /// <summary>
        /// The main menu's switches, icon size and theme kept in the settings, the help
        /// link opened and the help id copied; feedback kept, opened again on the same file and
        /// sent; six header taps open the developer menu, whose error report reaches the logger
        /// and whose delete all empties the forms and leaves the files.
        /// </summary>
        [Fact]
        public async Task The_main_menu_keeps_its_settings_sends_one_feedback_file_and_opens_the_developer_menu()
        {
            var session = new HostSession();
            var shown = await RunAsync(session, HostSession.LogIn.Concat(new[]
            {
                "tap 3", "answer Okay", "tap 1", "tap 10", "tap 14", "pick 18 80", "tap 20", "answer Night", "tap 23", "tap 25",
                "tap 8", "type 8 Great app", "tap 1", "answer Keep", "tap 8", "tap 9", "answer Send",
                "tap 1", "tap 1", "tap 1", "tap 1", "tap 1", "tap 1", "tap 7", "tap 5", "answer Delete"
            }).ToArray());

            var key = System.Text.RegularExpressions.Regex.Match(shown, "Help ID: (\\w+)").Groups[1].Value;
            Assert.Contains("[Clipboard] " + key, shown);
            Assert.Contains("[Launcher] open http://www.vendor.example/help.html", shown);
            Assert.Contains("editor \"Great app\"", HostSession.From(shown, "FormPage").Split("> tap 9")[0].Split("> tap 8").Last());
            Assert.Contains("== DeveloperMenuView", shown);
            var preferences = System.Text.Json.JsonDocument.Parse(System.IO.File.ReadAllText(Path.Combine(session.Folder, "files", "preferences.json"))).RootElement;
            Assert.Equal(("Night", 80.0, true, true), (preferences.GetProperty("theme").GetString(), preferences.GetProperty("standard_icon_size").GetDouble(),
                preferences.GetProperty("show_hidden_catalogs").GetBoolean(), preferences.GetProperty("show_numbers").GetBoolean()));
            Assert.Contains("SetValuesInArray", System.IO.File.ReadAllText(Path.Combine(session.Folder, "files", "crashes.log")));
            using var db = session.Database();
            var feedback = db.Table<ResultFile>().Single();
            Assert.Equal((33, 0), (feedback.Form_Id, feedback.Updated));
            Assert.Equal(0, db.Table<FormDefinition>().Count());
            Assert.Contains(await _server.UploadsAsync(), x => x.Closed && x.Form_Id == 33 && x.File.Sections.SelectMany(s => s.Answers).Any(a => a.Answer == "Great app"));
        }
    }
}
