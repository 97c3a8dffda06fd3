/*
 * Runs UploadAppService against the shared back-end fixture. Each test downloads all data for the
 * inspector account so that form 101 exists locally, then creates, names, answers and saves a file
 * of that form. It sends the file and checks three things: what the server received, the local
 * synced flag, and the lock time queued in the startup actions.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using sysaVia.Files;
using velterio.AppServices;
using velterio.Mappers;
using velterio.Tests.Network;
using Xunit;

namespace velterio.Tests.App
{
    /// <summary>
    /// UploadAppService sending a file of the seeded form 101 ("[LOU][LOCKAGE=48]",
    /// required questions 101 and 123) to the back end's stand-in.
    /// </summary>
    [Collection("server")]
    public class UploadTests : IDisposable
    {
        readonly ServerFixture _server;
        readonly AppParts _app = new AppParts();

        /// <summary>
        /// App.Bind and App.Database are static, so values set here hold for the whole process
        /// until the next test instance replaces them.
        /// </summary>
        public UploadTests(ServerFixture server)
        {
            _server = server;
            // As App.OnInitialized sets them.
            typeof(velterio.App).GetProperty(nameof(velterio.App.Bind)).SetValue(null, new ProgressBindings());
            typeof(velterio.App).GetProperty(nameof(velterio.App.Database)).SetValue(null, new PsItemDatabase(_app.Db));
        }

        public void Dispose() => _app.Dispose();

        /// <summary>
        /// Answers questions 101 and 123, the two required ones, so the file is complete enough to
        /// upload.
        /// </summary>
        async Task<(sysaVia.Authentication.Account account, File file)> DownloadAndCreateFile(string name)
        {
            var account = new WcfToDomainMapper().MapWcfAccount(_server.Inspector());
            Assert.True((await _app.Download().SyncAllData(account)).IsSuccess);
            var file = _app.CreateFiles().CreateFile(101, account.Id);
            file.ManualRenameFile(name);
            file.UpdateAnswer(file.AnswerTo(101).Path, AnswerData.FromText("3"));
            file.UpdateAnswer(file.AnswerTo(123).Path, AnswerData.FromText("none"));
            _app.Files.SaveFile(file);
            return (account, file);
        }

        [Fact]
        public async Task A_finished_file_is_sent_flagged_synced_and_set_to_lock_48_hours_later()
        {
            var (account, file) = await DownloadAndCreateFile("Upload " + Guid.NewGuid());

            var result = await _app.Upload().SendFileToServer(account, file.Id);

            Assert.True(result.IsSuccess, result.IsFailure ? result.Error : "");
            var upload = (await _server.UploadsAsync()).Single(x => x.File.File_Name == file.FileName.Name);
            Assert.True(upload.Closed);
            Assert.Contains(upload.File.Sections.SelectMany(x => x.Answers), x => x.Answer == "3");
            // Updated at 0 is the local flag that the file has been synced.
            Assert.Equal(0, _app.Files.GetLegacyFile(file.Id).Updated);
            // The lock is due 48 hours after sending, so none is due now and this file is due 49
            // hours ahead.
            Assert.Empty(_app.StartupActions.GetFileIdsToLock(DateTime.UtcNow));
            Assert.Equal(new[] { file.Id }, _app.StartupActions.GetFileIdsToLock(DateTime.UtcNow.AddHours(49)));
        }
    }
}
