/*
 * Asks the server for pending updates for an account and stores the mapped result on that account.
 * Calls are throttled: a request is only sent when the account differs from the last one checked
 * or more than five minutes have passed since the last successful check.
 */
using System;
using System.Threading.Tasks;
using velterio.Mappers;
using dalvaNex.Accounts;
using sysaVia.Authentication;
using valmeRa.UpdateChecker;


namespace velterio.AppServices
{
    public class UpdateCheckAppService
    {
        private readonly WcfToDomainMapper _wcfToDomainMapper;
        private readonly IUpdateChecker _updateChecker;
        private readonly AccountRepository _accountRepository;

        private readonly TimeSpan _syncValidity = TimeSpan.FromMinutes(5);
        /// <summary>
        /// MinValue and the default id of 0 make the first call always pass the time test.
        /// </summary>
        private DateTime lastUpdateCheck = DateTime.MinValue;
        private int lastUpdateCheckAccountId;

        public UpdateCheckAppService(
            WcfToDomainMapper wcfToDomainMapper,
            IUpdateChecker updateChecker,
            AccountRepository accountRepository)
        {
            _wcfToDomainMapper = wcfToDomainMapper;
            _updateChecker = updateChecker;
            _accountRepository = accountRepository;
        }

        /// <summary>
        /// Example: account 7 was checked at 10:00. Another call for account 7 at 10:03 does
        /// nothing, while account 8 at 10:03 is checked. Account 7 is checked again at 10:06.
        /// </summary>
        public async Task CheckServerForUpdatesAsync(Account account)
        {
            if (account == null)
            {
                return;
            }

            var accountChanged = account.Id != lastUpdateCheckAccountId;
            // This is true when more than five minutes have passed since the last successful
            // check.
            var recentlyUpdated = DateTime.UtcNow - lastUpdateCheck > _syncValidity;
            var shouldCheck = accountChanged || recentlyUpdated;

            if (!shouldCheck)
            {
                return;
            }

            var wcfAccount = _wcfToDomainMapper.MapAccountToWcf(account);
            var result = await _updateChecker.CheckAllUpdates(wcfAccount);
            // A failure leaves both tracking fields unchanged, so the next call tries the server
            // again.
            if (result.IsFailure)
            {
                return;
            }

            var updates = _wcfToDomainMapper.MapUpdatesToDomain(result.Value);

            account.SetPendingUpdates(updates);
            _accountRepository.SaveAccount(account);
            lastUpdateCheck = DateTime.UtcNow;
            lastUpdateCheckAccountId = account.Id;
        }
    }
}
