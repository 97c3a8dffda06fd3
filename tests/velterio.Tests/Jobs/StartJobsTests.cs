using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using dalvaNex.StartupActions;
using valmeRa.Network;
using velterio.Tests.Network;
using Xunit;

namespace velterio.Tests.Jobs
{
    [Collection("server")]
    public class StartJobsTests
    {
        readonly ServerFixture _server;

        public StartJobsTests(ServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// Register from LoginView: the guest downloads the registration form and fills in a new
        /// file; sent with its flagged e-mail empty it is refused, answered it is uploaded as the
        /// guest, and the app is back on LoginView.
        /// </summary>
        [Fact]
        public async Task Register_sends_the_guests_registration_file_once_its_required_question_is_answered()
        {
            var email = Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
            var shown = new HostSession().Run("tap 5", "type 6 Ann Lee", "tap 9", "answer Send", "answer Okay",
                "type 8 " + email, "tap 9", "answer Send", "answer Okay");

            Assert.Contains("[alert] File Incomplete", HostSession.From(shown, "FormPage").Split("> type 8")[0]);
            Assert.Contains("[alert] Registration Complete", shown);
            Assert.Contains("== LoginView", shown.Split("> tap 9").Last());
            var upload = Assert.Single(await _server.UploadsAsync(), x => x.Closed && x.File.Sections.Any(s => s.Answers.Any(a => a.Answer == email)));
            Assert.Equal((34, 1), (upload.Form_Id, upload.Account_Id));
            Assert.Contains(upload.File.Sections.Single().Answers, a => a.Question_Id == 3411 && a.Answer == "Ann Lee");
        }

        /// <summary>
        /// App started as the host starts it opens LoginView; an empty field and a
        /// wrong password get the app's messages, the seeded inspector reaches HomeView and logs
        /// out from the main menu. With the server unreachable, the stored account logs in offline
        /// and a wrong password is refused.
        /// </summary>
        [Fact]
        public void The_host_starts_at_LoginView_a_login_reaches_HomeView_online_and_offline_and_a_logout_returns()
        {
            var session = new HostSession();
            var shown = session.Run("tap 3", "answer 1", "type 1 inspector", "type 2 wrong", "tap 3", "answer 1",
                "type 2 inspect1", "tap 3", "tap 1", "tap 24", "answer 1");
            shown = HostSession.From(shown, "LoginView");
            Assert.Contains("[alert] Login Error: A username and password are required", shown);
            Assert.Contains("[alert] Login Failed: Username or password is incorrect", shown);
            Assert.Contains("== LoginView", HostSession.From(HostSession.From(shown, "HomeView"), "MainMenuView"));

            var server = Environment.GetEnvironmentVariable(ServerAddress.Variable);
            try
            {
                Environment.SetEnvironmentVariable(ServerAddress.Variable, "http://127.0.0.1:1");
                shown = session.Run("type 1 inspector", "type 2 wrong", "tap 3", "answer 1", "type 2 inspect1", "tap 3");
            }
            finally
            {
                Environment.SetEnvironmentVariable(ServerAddress.Variable, server);
            }
            Assert.Contains("[alert] Offline Login Failed", HostSession.From(shown, "LoginView"));
            Assert.Contains("== HomeView", shown);
        }

        /// <summary>
        /// The start-up work keeps the system config in GlobalSettings once a day; on the
        /// next start a file due to be locked is locked, and an account past its AutoLogout time
        /// (CFG "AutoLogout=120;", 120 days) is logged out to LoginView.
        /// </summary>
        [Fact]
        public void A_start_locks_the_files_due_logs_out_an_account_past_AutoLogout_and_takes_the_system_config_once_a_day()
        {
            var session = new HostSession();
            session.Run(HostSession.LogIn.Concat(new[] { "tap 3", "answer Maybe Later", "tap 5", "tap 6", "tap 2", "back" }).ToArray());
            var preferences = Path.Combine(session.Folder, "files", "preferences.json");
            var config = File.ReadAllText(preferences);
            Assert.Contains("\"disable_registration_form\": false", config);
            Assert.Contains("\"sketchpad_resolution\": 0.5", config);
            using (var db = session.Database())
            {
                db.Insert(new FileToAutolock { FileId = db.ExecuteScalar<int>("select Id from ResultFile"), UtcTimeToUpload = DateTime.UtcNow.AddMinutes(-1) });
                db.Execute("update LocalAccount set LastLogin = ?", DateTime.UtcNow.AddDays(-121).Ticks);
            }

            var shown = session.Run("show");

            Assert.DoesNotContain("HomeView", shown);
            Assert.Contains("== LoginView", shown);
            Assert.DoesNotContain("[Register] (off)", shown);
            Assert.Equal(config.Split('\n').Single(x => x.Contains("last_config_check")),
                File.ReadAllText(preferences).Split('\n').Single(x => x.Contains("last_config_check")));
            using (var db = session.Database())
            {
                Assert.Equal(2, db.ExecuteScalar<int>("select Status_Id from ResultFile"));
                Assert.Equal(0, db.ExecuteScalar<int>("select count(*) from FileToAutolock"));
            }
        }
    }
}
