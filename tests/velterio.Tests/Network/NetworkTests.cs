/*
 * Runs the app's network layer against the server that the "server" collection fixture starts:
 * login, system config, forms, catalogs, option lists, entities, attachments, the update check,
 * upload and the connection check. Each test calls one client from its own Clients instance,
 * mostly with the fixture's seeded inspector account, and checks the result against the seed or
 * against fixed ids. The upload tests read what the server stored through UploadsAsync and match
 * it to the server ids that _clients.Files recorded for each client-side id. The connection test
 * swaps the ServerAddress environment variable around a constructor call, then sets it to the
 * fixture's address.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using PSWCF27;
using valmeRa.Connection;
using valmeRa.Network;
using valmeRa.UpdateChecker;
using velterio.Helpers;
using Xunit;

namespace velterio.Tests.Network
{
    /// <summary>
    /// The app's SOAP clients, downloaders and upload against the back end's stand-in.
    /// </summary>
    [Collection("server")]
    public class NetworkTests
    {
        /// <summary>
        /// Shared by every class in the "server" collection; it gives the seeded account, the seed
        /// data, the server's address and the uploads it has stored.
        /// </summary>
        private readonly ServerFixture _server;
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test starts with its own
        /// Clients.
        /// </summary>
        private readonly Clients _clients = new Clients();

        public NetworkTests(ServerFixture server) => _server = server;

        [Fact]
        public async Task Login_with_the_right_password_gives_the_active_account()
        {
            var inspector = _server.Inspector();

            // The seeded login and password are sent as they are, with a fixed device name.
            var result = await _clients.Accounts.ValidateAccountAsync(inspector.User_Login, inspector.User_Password, "test-device-1", "");

            // On failure, the client's Error becomes the assertion message.
            Assert.True(result.IsSuccess, result.IsFailure ? result.Error : "");
            Assert.Equal((1, 42, 7), (result.Value.Status_Id, result.Value.Account_Id, result.Value.Business_Id));
        }

        [Fact]
        public async Task Login_with_a_wrong_password_gives_status_3()
        {
            var result = await _clients.Accounts.ValidateAccountAsync("inspector", "not-the-password", "test-device-1", "");

            // A wrong password still comes back with a Value; the refusal is read from Status_Id,
            // not from IsFailure.
            Assert.Equal(3, result.Value.Status_Id);
        }

        [Fact]
        public async Task The_system_config_is_read_with_the_guest_account()
        {
            var result = await _clients.SysConfig.GetSysConfigAsync("syspublic", "<SYS_PUBLIC_PASSWORD>", "", "SKETCHPAD_RESOLUTION");

            // Only the SKETCHPAD_RESOLUTION key was asked for, and GetValueForKeyInString picks
            // its value out of the returned settings string.
            Assert.Equal("0.5", SettingsHelpers.GetValueForKeyInString("SKETCHPAD_RESOLUTION", result.Value));
        }

        [Fact]
        public async Task Forms_come_with_their_sections_questions_settings_and_attachment_details()
        {
            var result = await _clients.Forms.GetFormsAsync(_server.Inspector());

            var forms = result.Value.OrderBy(f => f.Form_Id).ToList();
            // Only the seed's business 7 forms are expected, the inspector's business in the login
            // test; both sides are sorted by Form_Id, so the server's order does not matter.
            var seeded = _server.Seed.Forms.Select(f => f.Item).Where(f => f.Business_Id == 7).OrderBy(f => f.Form_Id).ToList();
            Assert.Equal(seeded.Select(f => f.Form_Id), forms.Select(f => f.Form_Id));
            // Questions are compared as one flat sequence, form by form and section by section, so
            // every question must match in order as well as in content.
            Assert.Equal(seeded.SelectMany(f => f.Sections).SelectMany(s => s.Questions).Select(q => (q.Question_Id, q.Category_Id, q.Question_Settings)),
                forms.SelectMany(f => f.Sections).SelectMany(s => s.Questions).Select(q => (q.Question_Id, q.Category_Id, q.Question_Settings)));
            // forms[1] is the second form by id; its attachments arrive with an id and a type but
            // with no bytes.
            Assert.Equal(new[] { (501, 1), (502, 2) }, forms[1].Attachments.Select(a => (a.Attachment_Id, a.Type_Id)));
            Assert.All(forms[1].Attachments, a => Assert.Null(a.Attachment));
        }

        [Fact]
        public async Task Catalogs_are_those_of_the_account_business()
        {
            var result = await _clients.Catalogs.GetCatalogs(_server.Inspector());

            Assert.Equal(new[] { (11, "Site Inspections", 1), (32, "Documents", 12) },
                result.Value.OrderBy(c => c.Catalog_Id).Select(c => (c.Catalog_Id, c.Catalog_Name, c.System_Type_Id)));
        }

        [Fact]
        public async Task Lists_come_with_their_items_and_parent_list()
        {
            // The generic argument chooses the kind of group; the same client also serves the
            // Asset, Job, Project and Business entities below.
            var result = await _clients.Entities.GetNewEntityGroupsIfNeededAsync<Option_List>(_server.Inspector());

            var lists = result.Value.OrderBy(l => l.Group_Id).ToList();
            Assert.Equal(_server.Seed.Lists.Select(l => l.List.Group_Id), lists.Select(l => l.Group_Id));
            Assert.Equal(_server.Seed.Lists.Select(l => l.Items.Length), lists.Select(l => l.Items.OfType<Option_Item>().Count()));
            // lists[2] is the third list by Group_Id; its parent group, 302, comes with its own
            // three items.
            Assert.Equal(302, lists[2].Parent_Group.Group_Id);
            Assert.Equal(3, lists[2].Parent_Group.Items.Length);
        }

        [Fact]
        public async Task Entities_of_each_kind_are_those_of_the_account_business()
        {
            var account = _server.Inspector();
            var entities = _clients.Entities;

            Assert.Equal(new[] { 731, 732 }, (await entities.GetNewEntitiesIfNeededAsync<Asset>(account)).Value.Select(e => e.Entity_Id).OrderBy(x => x));
            Assert.Equal(new[] { 721 }, (await entities.GetNewEntitiesIfNeededAsync<Job>(account)).Value.Select(e => e.Entity_Id));
            Assert.Equal(new[] { 711 }, (await entities.GetNewEntitiesIfNeededAsync<Project>(account)).Value.Select(e => e.Entity_Id));
            Assert.Equal(new[] { 701 }, (await entities.GetNewEntitiesIfNeededAsync<Business>(account)).Value.Select(e => e.Entity_Id));
        }

        [Fact]
        public async Task Attachments_named_by_id_come_with_their_bytes()
        {
            // Only Form_Id and Attachment_Id are set; they are enough to ask for the full
            // attachments.
            var wanted = new[] { new Form_Attachment { Form_Id = 101, Attachment_Id = 501 }, new Form_Attachment { Form_Id = 101, Attachment_Id = 502 } };

            var result = await _clients.Attachments.GetFullAttachmentsForIds(wanted, _server.Inspector());

            var attachments = result.Value.OrderBy(a => a.Attachment_Id).ToList();
            // Sorted by id, 501 is the PNG, matched byte for byte against the copy next to the
            // tests, and 502 is a PDF, known by its first four bytes.
            Assert.Equal(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "attachments", "site-plan.png")), attachments[0].Attachment);
            Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(attachments[1].Attachment, 0, 4));
        }

        [Fact]
        public async Task The_update_check_lists_the_new_ids_of_every_kind()
        {
            // Each Lazy wraps a client from this test's Clients, so the checker asks the fixture's
            // server; Value maps each entity type to the ids it lists.
            var updates = await new UpdateChecker(new Lazy<valmeRa.Downloader.IFormDownloader>(() => _clients.Forms),
                new Lazy<valmeRa.Downloader.ICatalogDownloader>(() => _clients.Catalogs),
                new Lazy<valmeRa.Downloader.IEntityDownloader>(() => _clients.Entities)).CheckAllUpdates(_server.Inspector());

            Assert.Equal(new[] { 33, 101, 102, 103 }, updates.Value[typeof(Form_Definition)].OrderBy(x => x));
            Assert.Equal(new[] { 11, 32 }, updates.Value[typeof(Form_Catalog)].OrderBy(x => x));
            Assert.Equal(new[] { 301, 302, 303 }, updates.Value[typeof(Option_List)].OrderBy(x => x));
            Assert.Equal(new[] { 731, 732 }, updates.Value[typeof(Asset)].OrderBy(x => x));
            Assert.Equal(new[] { 721 }, updates.Value[typeof(Job)]);
        }

        [Fact]
        public async Task An_uploaded_file_and_its_photo_are_stored_with_the_ids_the_server_gave()
        {
            var photo = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "attachments", "site-plan.png"));
            // The Client_Data ids are the client's own; the server gives its own ids, which
            // _clients.Files keeps keyed by these, as FileIds[7001].
            var file = new Result_File
            {
                Client_Data_File_Id = 7001, Form_Id = 101, File_Name = "Harbour Tower", Time_Started = DateTime.UtcNow, Time_Finished = DateTime.UtcNow,
                Sections = new[]
                {
                    new Result_Section
                    {
                        Client_Data_Section_Id = 8001, Section_Id = 1002,
                        Answers = new[] { new Result_Answer { Client_Data_Answer_Id = 9001, Question_Id = 201, Answer = "Cracked tile" },
                                          new Result_Answer { Client_Data_Answer_Id = 9002, Question_Id = 203, Answer_Image = photo } },
                        SubSections = new[] { new Result_Section { Client_Data_Section_Id = 8002, Section_Id = 1003,
                            Answers = new[] { new Result_Answer { Client_Data_Answer_Id = 9003, Question_Id = 301, Answer = "Replace tile" } } } }
                    }
                }
            };

            var result = await _clients.Upload.UploadFile(_server.Inspector(), file);

            Assert.True(result.IsSuccess, result.IsFailure ? result.Error : "");
            // The upload is found by the server's file id for client file 7001, and Closed shows
            // the server finished it.
            var stored = (await _server.UploadsAsync()).Single(u => u.File_Id == _clients.Files.FileIds[7001]);
            Assert.True(stored.Closed);
            // Flattens one level, top sections first, so sections[1] is subsection 8002 with its
            // "Replace tile" answer.
            var sections = stored.File.Sections.Concat(stored.File.Sections.SelectMany(s => s.SubSections)).ToList();
            // With both sides sorted by client id, the server ids recorded for 8001 and 8002 must
            // be the ones the stored sections carry.
            Assert.Equal(_clients.Files.SectionIds.OrderBy(x => x.Key).Select(x => x.Value), sections.OrderBy(s => s.Client_Data_Section_Id).Select(s => s.Data_Section_Id));
            Assert.Equal(_clients.Files.AnswerIds.OrderBy(x => x.Key).Select(x => x.Value), sections.SelectMany(s => s.Answers).OrderBy(a => a.Client_Data_Answer_Id).Select(a => a.Answer_Id));
            Assert.Equal("Replace tile", sections[1].Answers.Single().Answer);
            // The photo answer's bytes are stored as a file of its own, found by the server id for
            // answer 9002.
            Assert.Equal(photo, File.ReadAllBytes(stored.Photos.Single(p => p.Answer_Id == _clients.Files.AnswerIds[9002]).Path));
        }

        [Fact]
        public async Task An_upload_with_a_wrong_password_fails_before_the_server_opens_a_file()
        {
            var account = _server.Inspector();
            account.User_Password = "not-the-password";

            var result = await _clients.Upload.UploadFile(account, new Result_File { Client_Data_File_Id = 7100, Form_Id = 101 });

            Assert.True(result.IsFailure);
            // With no file id recorded, the upload stopped before the server opened a file.
            Assert.Empty(_clients.Files.FileIds);
        }

        [Fact]
        public async Task The_connection_check_is_false_when_nothing_answers()
        {
            // Port 0 lets the system pick a free port; once the listener stops, nothing answers on
            // it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var deadPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            Environment.SetEnvironmentVariable(ServerAddress.Variable, $"http://127.0.0.1:{deadPort}");
            // The address is read when the service is built, so this service keeps the dead port
            // after the variable is set back.
            var connection = new ConnectionService();
            Environment.SetEnvironmentVariable(ServerAddress.Variable, _server.Address);

            Assert.False(await connection.CheckConnectionAsync());
            // A service built after the reset reaches the fixture's server.
            Assert.True(await new ConnectionService().CheckConnectionAsync());
        }
    }
}
