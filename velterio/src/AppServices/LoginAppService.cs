/*
 * Tracks which stored account is logged in and handles login, logout and timed auto-logout. The
 * current account is resolved lazily: the first read of CurrentLogin runs Initialise, which scans
 * the repository for logged-in accounts other than id 1, logs out any whose AutoLogout span has
 * elapsed, and keeps the first one still logged in. Login encrypts the password, then either
 * matches it against stored accounts when offline or validates it with the online account service,
 * whose status code becomes a Result. A successful login marks the account logged in, saves it and
 * makes it current.
 */
using velterio.Common.Services.Device;
using velterio.Helpers;
using velterio.Mappers;
using velterio.Services.Dialog;
using velterio.Services.Encryption;
using dalvaNex.Accounts;
using sysaVia.Authentication;
using valmeRa.AccountService;
using valmeRa.Connection;
using valmeRa.Server;
using System.Linq;
using System.Threading.Tasks;
using CSharpFunctionalExtensions;

namespace velterio.AppServices
{
    using System;

    public class LoginAppService : IAccountProvider
    {
        private readonly AccountRepository _accountRepository;
        private readonly WcfToDomainMapper _wcfToDomainMapper;
        private readonly IAccountService _onlineAccountService;
        private readonly IEncryptionService _encryptionService;
        private readonly IConnectionService _connectionService;
        private readonly IDevice _device;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Null means nobody is logged in; the value is only meaningful once _isInitialised is
        /// true.
        /// </summary>
        private Account _currentLogin;
        private bool _isInitialised;

        public Account CurrentLogin
        {
            get
            {
                // The getter calls Initialise only while the flag is false, so a null result after
                // initialisation is returned as-is rather than triggering a rescan.
                if (_isInitialised == false)
                {
                    Initialise();
                }
                return _currentLogin;
            }
            private set { _currentLogin = value; }
        }


        public LoginAppService(AccountRepository accountRepository,
            WcfToDomainMapper wcfToDomainMapper,
            IAccountService accountService,
            IEncryptionService encryptionService,
            IConnectionService connectionService,
            IDevice device,
            IDialogService dialogService)
        {
            _accountRepository = accountRepository;
            _wcfToDomainMapper = wcfToDomainMapper;
            _onlineAccountService = accountService;
            _encryptionService = encryptionService;
            _connectionService = connectionService;
            _device = device;
            _dialogService = dialogService;
        }

        /// <summary>
        /// When the global flag is unset, this clears the last-sync time of every stored account
        /// and saves each one. It alerts the user only if at least one account existed, then sets
        /// the flag so that later calls return at once.
        /// </summary>
        private void ResetDownloadDateTimeForVersion169()
        {
            if (GlobalSettings.Version169Converted)
            {
                return;
            }

            var accounts = _accountRepository.GetAllAccounts().ToList();

            accounts.ForEach(x =>
            {
                x.ResetLastSync();
                _accountRepository.SaveAccount(x);
            });

            if (accounts.Any())
            {
                _dialogService.ShowAlertAsync("New Version!", "Don't worry, your data is still there. Press the download button. \n(You will need to login and press download for each VelteRio account on this device)", "Okay");
            }

            GlobalSettings.Version169Converted = true;
        }

        public void Initialise()
        {
            // Id 1 is skipped because GetSysAccount builds the guest account with Account_Id 1.
            // Select is lazy, so the logout side effect only reaches accounts enumerated before
            // the first survivor. With A expired, B valid and C after them, A is logged out and
            // saved, B is returned and C is never checked.
            var account = _accountRepository.GetAllAccounts()
                .Where(x => x.Id != 1 && x.IsLoggedIn)
                .Select(x =>
                {
                    if (ShouldAutoLogout(x))
                    {
                        x.Logout();
                        _accountRepository.SaveAccount(x);
                    }
                    return x;
                }).FirstOrDefault(x => x.IsLoggedIn);

            CurrentLogin = account;
            _isInitialised = true;
        }

        /// <summary>
        /// Returns true only when it actually logged the user out. If the app was last used 5
        /// minutes ago, the result is false whatever the account settings say. If it was last used
        /// 15 minutes ago, AutoLogout is "00:10:00" and the last login was 30 minutes ago, the user
        /// is logged out and the result is true.
        /// </summary>
        public bool AutoLogoutIfNecessary(DateTime appLastUsed)
        {
            if (CurrentLogin == null)
            {
                return false;
            }

            var LockInterval = TimeSpan.FromMinutes(10);

            if (DateTime.UtcNow - (appLastUsed) < LockInterval)
            {
                return false;
            }

            if (ShouldAutoLogout(CurrentLogin))
            {
                Logout();
                return true;
            }

            return false;
        }

        /// <summary>
        /// A missing or unparsable "AutoLogout" config value yields false, so such accounts are
        /// never logged out automatically. With "01:00:00" and a last login 90 minutes ago, the
        /// result is true.
        /// </summary>
        private bool ShouldAutoLogout(Account account)
        {
            var timeSinceLastLogin = DateTime.UtcNow - account.LastLogin;

            return account.CFG
                .TryGetValueForKey("AutoLogout")
                .Bind(x => GetTimeSpan(x))
                .Map(x => timeSinceLastLogin > x)
                .GetValueOrDefault(false);

        }

        /// <summary>
        /// On success, the implicit conversion on return wraps the parsed span in a Maybe with a
        /// value.
        /// </summary>
        private Maybe<TimeSpan> GetTimeSpan(string x)
        {
            if (!TimeSpan.TryParse(x, out TimeSpan result))
            {
                return Maybe<TimeSpan>.None;
            }

            return result;
        }

        /// <summary>
        /// Requires a current login; the logged-out state is persisted before the reference is
        /// cleared.
        /// </summary>
        public void Logout()
        {
            CurrentLogin.Logout();
            _accountRepository.SaveAccount(CurrentLogin);
            CurrentLogin = null;
        }

        /// <summary>
        /// Requires CurrentLogin to be non-null; the implicit conversion here yields a Maybe that
        /// holds a value.
        /// </summary>
        public Maybe<AccountDetails> GetAccountDetails()
        {
            return new AccountDetails(CurrentLogin.User_Login, CurrentLogin.User_Password, CurrentLogin.Device_Key);
        }

        public async Task<Result> Login(string user, string password, string deviceId)
        {
            // Encrypting first means the offline comparison and the online call both work with the
            // encrypted form.
            string encryptedPass = _encryptionService.EncryptString(password);

            var connected = await _connectionService.CheckConnectionAsync();
            if (!connected)
            {
                return OfflineLogin(user, encryptedPass);
            }

            return await OnlineLogin(user, encryptedPass, deviceId);
        }

        /// <summary>
        /// Built locally from fixed values plus this device's key and then mapped to the domain
        /// type; this method neither reads it from nor saves it to the repository.
        /// </summary>
        public Account GetSysAccount()
        {
            var account = new PSWCF27.Account
            {
                Account_Id = 1,
                Business_Id = 1,
                Email = "public@sysaccount.example",
                Preferred_Name = "SysPublic",
                Status_Id = 1,
                User_Login = "syspublic",
                User_Password = "<SYS_PUBLIC_PASSWORD>",
                Device_Key = _device.UniqueDeviceKey
            };

            return _wcfToDomainMapper.MapWcfAccount(account);
        }

        public void GuestLogin()
        {
            // The guest account is not passed to Login or saved, so Initialise will not restore it
            // later.
            CurrentLogin = GetSysAccount();
        }

        private Result OfflineLogin(string user, string encryptedPass)
        {
            // Needs an exact match on login and stored encrypted password, so it only succeeds for
            // accounts already saved on this device, for example by an earlier online login.
            var account = _accountRepository.GetAllAccounts().FirstOrDefault(a => a.User_Login == user && a.User_Password == encryptedPass);
            if (account == null)
            {
                // Combine merges the two failure messages into one failed Result.
                return Result.Combine(
                    Result.Failure("Offline Login Failed"),
                    Result.Failure("Either your username or password are incorrect OR if this is your first use of this account on this phone you need to have internet access for initial verification."));

            }

            return OnLoginSuccess(account);
        }

        private async Task<Result> OnlineLogin(string user, string encryptedPass, string deviceId)
        {
            // Bind runs the status check only when the service call succeeds; a failed call passes
            // through unchanged.
            return await _onlineAccountService
            .ValidateAccountAsync(user, encryptedPass, deviceId, "")
            .Bind(wcfAccount => InternalValidateWcfAccount(wcfAccount, user, encryptedPass));
        }

        private Result OnLoginSuccess(Account account)
        {
            account.Login();
            _accountRepository.SaveAccount(account);
            CurrentLogin = account;
            return Result.Success();
        }


        private Result InternalValidateWcfAccount(PSWCF27.Account wcfAccount, string username, string encryptedPass)
        {
            if (wcfAccount == null) 
            {
                return Result.Failure("Login validation returned a null account.");
            }

            // Status 0 and 4 mean deactivated, 1 means valid, 2 means first use still being
            // validated, 3 means bad credentials, and any other value gives a generic error.
            switch (wcfAccount.Status_Id)
            {
                case 0:
                case 4:
                    return Result.Failure("Your account is deactivated. Please contact the administrator of your Velterio account.");
                case 1:
                    {
                        // Storing the entered username and encrypted password on the account lets
                        // later offline logins match it.
                        wcfAccount.User_Login = username;
                        wcfAccount.User_Password = encryptedPass;

                        var valid = _wcfToDomainMapper.MapWcfAccount(wcfAccount);
                        
                        // Carries over login state, last login, last sync, favourites and
                        // available updates from the stored copy with the same id. Its result is
                        // ignored, so a first-time account with no stored copy still logs in;
                        // OnLoginSuccess then saves over the stored record.
                        TrySetOldData(valid);
                        OnLoginSuccess(valid);

                        return Result.Success();
                    }
                case 2:
                    return Result.Combine(Result.Failure("Login Validation"), Result.Failure("Please press 'LOGIN' again - First use of the app, your account is being validated."));
                case 3:
                    return Result.Failure("Username or password is incorrect, please check your credentials.");
                default:
                    return Result.Failure("Our apologies, there has been a problem, please restart the app. \nIf you have time we'd really appreciate feedback on what was happening when this error occurred");
            }
        }


        /// <summary>
        /// Fails when no account with this id is stored, and Tap applies the copy only when one is
        /// found.
        /// </summary>
        private Result TrySetOldData(Account account)
        {
            return _accountRepository.TryGetAccount(account.Id)
                .ToResult("Account does not exist in database")
                .Tap(old =>
                {
                    account.SetFromOldData(old.IsLoggedIn, old.LastLogin, old.LastSync, old.FavouriteFormIds, old.AvailableUpdates);
                });
        }
    }
}
