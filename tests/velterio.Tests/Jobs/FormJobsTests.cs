using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using velterio.Tests.Network;
using Xunit;

namespace velterio.Tests.Jobs
{
    /// <summary>
    /// Files of the seeded forms made and filled in through the screens from the host's start, as
    /// a user does, against the back end's stand-in. A page's items are taken from the bottom up,
    /// so that what an answer adds below (a delete image, a message) does not move them.
    /// </summary>
    [Collection("server")]
    public class FormJobsTests
    {
        private readonly ServerFixture _server;

        public FormJobsTests(ServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// "+" on Site Inspection's file list opens a new file on FormPage, and
        /// an answer of each kind given through its cell is in the database: counter, barcode typed
        /// on BarcodeScannerPage, address, geo from the map, sketch, photo and signature from
        /// SketchPage, check button, radio, checkboxes, a dropdown choice searched for, date and
        /// time, time, date, texts, numbers and their calculation, a read-only default.
        /// </summary>
        [Fact]
        public void A_new_file_keeps_an_answer_of_each_kind()
        {
            var session = new HostSession();
            var photo = Path.Combine(_server.Seed.Folder, "attachments", "site-plan.png");
            var shown = session.Run(NewFile(8).Concat(new[]
            {
                "tap 59", "answer Adults", "tap 63",
                "tap 57", "type 2 ABC-123", "tap 3",
                "type 55 1 Main St",
                "tap 52", "tap 2", "tap 5",
                "tap 49", "tap 1",
                "tap 47", "tap 2", "answer " + photo, "tap 1",
                "tap 45", "tap 1",
                "tap 43", "tap 39", "tap 25", "tap 26",
                "tap 22", "type 3 oo", "tap 6",
                "pick 20 2026-01-05 17:45", "pick 18 09:30", "pick 16 2026-01-05",
                "type 14 AB12", "type 12 ann@example.com", "type 9 3", "type 7 4"
            }).ToArray());

            Assert.Contains("== FormPage", HostSession.From(shown, "ResultsView"));
            var search = HostSession.From(shown, "DropdownView").Split("> tap 6")[0].Split("> type 3 oo")[1];
            Assert.Contains("row \"Poor\"", search);
            Assert.DoesNotContain("row \"Fair\"", search);
            var answers = Answers(session);
            var expected = new Dictionary<int, string>
            {
                [101] = "4", [102] = "3", [103] = "12", [104] = "ann@example.com", [105] = "AB12", [106] = "2026-01-05",
                [107] = "09:30:00", [109] = "Poor", [110] = "Electrical@,@Asbestos", [113] = "Fair", [114] = "yes",
                [119] = "1 Main St", [120] = "ABC-123", [121] = "Adults=1", [124] = "LIC-0042"
            };
            Assert.Equal(expected, expected.ToDictionary(x => x.Key, x => answers[x.Key].Answer));
            Assert.Equal(new DateTime(2026, 1, 5, 17, 45, 0), DateTime.Parse(answers[108].Answer));
            Assert.Contains("CODE=P", answers[109].Extra);
            Assert.NotEmpty(answers[118].Answer);
            Assert.All(new[] { 115, 116, 117 }, id => Assert.True(answers[id].Image > 0));
        }

        /// <summary>
        /// A calculation, the visibility of a question and a section and a filter of a
        /// question's options follow the answers they name; a too short and a malformed answer get
        /// their validation messages.
        /// </summary>
        [Fact]
        public void Automations_and_validations_follow_the_answers()
        {
            var session = new HostSession();
            var shown = session.Run(NewFile(8).Concat(new[]
            {
                "type 14 AB1", "type 12 ann.example.com", "type 9 2", "type 7 6", "show", "type 7 3", "show"
            }).ToArray());

            var pages = shown.Split("> show");
            var (six, three) = (pages[1].Split("> type 7 3")[0], pages[2]);
            Assert.Contains("Answer is too short (must be more than 3 chars long)", six);
            Assert.Contains("Answer is not a valid email address", six);
            Assert.Contains("label \"12\"", six.Split("Room checks due")[1].Split('\n')[1]);
            Assert.Contains("Reason for a follow-up visit", six);
            var filtered = six.Split("Rating above rooms inspected")[1].Split("label \"Priority\"")[0];
            Assert.Equal(new[] { "Good" }, filtered.Split('\n').Where(x => x.Contains("tap area")).Select(x => x.Split('"')[1]));
            Assert.DoesNotContain("Reason for a follow-up visit", three);
            Assert.Contains("Defects", three);
            Assert.Equal(("6", "[INVIS]"), (Answers(session)[103].Answer, Answers(session)[123].Extra));
        }

        /// <summary>
        /// The asset tag's lookup asks the stand-in's lookup service; an unknown tag finds
        /// nothing, a known one fills the asset's name and serial number, the text automation that
        /// names them follows, and the tag (the file name question) renames the file.
        /// </summary>
        [Fact]
        public void A_lookup_fills_answers_that_a_text_automation_follows_and_the_tag_names_the_file()
        {
            var session = new HostSession();
            var shown = session.Run(NewFile(10).Concat(new[] { "type 6 XX-9", "tap 7", "type 6 FP-1", "tap 7", "tap 1" }).ToArray());

            Assert.Contains("No result was found for the query", HostSession.From(shown, "FormPage"));
            Assert.Contains("label \"Fire pump (FP-1)\"", HostSession.From(shown, "FormPage").Split("> tap 1")[0].Split("2 answer(s) filled in.")[1]);
            Assert.Contains("row \"FP-1\"", shown.Split("> tap 1").Last());
            var answers = Answers(session);
            Assert.Equal(new[] { "FP-1", "Fire pump", "SN-5521", "Fire pump (FP-1)" }, new[] { 501, 502, 503, 504 }.Select(x => answers[x].Answer));
        }

        /// <summary>From LoginView: log in, download the forms, open the catalog, the form in the given row, "+".</summary>
        private static string[] NewFile(int row) =>
            HostSession.LogIn.Concat(new[] { "tap 3", "answer Maybe Later", "tap 5", "tap " + row, "tap 2" }).ToArray();

        private static Dictionary<int, Row> Answers(HostSession session)
        {
            using var db = session.Database();
            return db.Query<Row>("select Question_Id, Answer, Extra, length(Answer_Image) as Image from ResultAnswer").ToDictionary(x => x.Question_Id);
        }

        private sealed class Row
        {
            public int Question_Id { get; set; }
            public string Answer { get; set; }
            public string Extra { get; set; }
            public int Image { get; set; }
        }
    }
}
