/*
 * Checks auto-logout on start and on resume. Accounts are saved as logged in with an AutoLogout
 * setting and a last login time, and the login and startup services are then built over them.
 * Building them logs out any account already past its limit. AttemptAutoLogout later does the
 * same, but only after more than ten idle minutes.
 */
using System;
using System.Threading;
using sysaVia.Authentication;
using velterio.AppServices;
using velterio.Mappers;
using velterio.Services.Encryption;
using Xunit;

namespace velterio.Tests.App
{
    /// <summary>
    /// The auto-logout rules that App runs through StartupAppService on start and resume.
    /// </summary>
    [Collection("database")]
    public class StartupTests : IDisposable
    {
        readonly AppParts _app = new AppParts();

        public void Dispose() => _app.Dispose();

        /// <summary>
        /// Saves an account marked as logged in, with the given settings text and last login time.
        /// </summary>
        Account Saved(int id, string cfg, DateTime lastLogin)
        {
            var account = new Account(id, 7, cfg, "", 900, "", "", 0, "", 0, null, "User " + id, 2, 1, "user" + id, "hash");
            account.SetFromOldData(true, lastLogin, default, new int[0], AvailableUpdates.None);
            _app.Accounts.SaveAccount(account);
            return account;
        }

        [Fact]
        public void An_account_is_logged_out_once_past_its_AutoLogout_time_on_start_and_on_a_resume_after_ten_idle_minutes()
        {
            // Account 2 logged in 9 hours ago with an 8-hour limit, so it is already past it.
            // Account 3 has a one-second limit. Account 4 has no AutoLogout setting.
            Saved(2, "AutoLogout=08:00:00;", DateTime.UtcNow.AddHours(-9));
            Saved(3, "AutoLogout=00:00:01;", DateTime.UtcNow);
            Saved(4, "", DateTime.UtcNow.AddDays(-30));
            var login = new LoginAppService(_app.Accounts, new WcfToDomainMapper(), null, new MD5EncryptionService(), null, null, null);
            var startup = new StartupAppService(null, login, null, _app.StartupActions, _app.Files);

            // With account 2 logged out on start, account 3 is the current login.
            Assert.Equal(3, login.CurrentLogin.Id);
            Assert.False(_app.Accounts.TryGetAccount(2).Value.IsLoggedIn);
            // Waits past account 3's one-second limit so that only the idle time decides the next
            // two calls.
            Thread.Sleep(1100);
            // Nine idle minutes is under the ten-minute threshold, so nothing is logged out even
            // though account 3 is past its limit.
            Assert.False(startup.AttemptAutoLogout(DateTime.UtcNow.AddMinutes(-9)));
            Assert.True(startup.AttemptAutoLogout(DateTime.UtcNow.AddMinutes(-11)));
            Assert.False(_app.Accounts.TryGetAccount(3).Value.IsLoggedIn);
            // Account 4 stays logged in after 30 days because it has no AutoLogout setting.
            Assert.True(_app.Accounts.TryGetAccount(4).Value.IsLoggedIn);
        }
    }
}
