/*
 * Answers the sync layer's last-sync query from the stored account record and returns the value in
 * an already completed task.
 */
using System;
using System.Threading.Tasks;
using dalvaNex.Accounts;

namespace velterio.Services.Online
{
    /// <summary>
    /// The account's last sync; an account not stored has never synced.
    /// </summary>
    public class PersistenceService : valmeRa.Persistence.IPersistenceService
    {
        private readonly AccountRepository _accountRepository;

        public PersistenceService(AccountRepository accountRepository)
        {
            _accountRepository = accountRepository;
        }

        public Task<DateTime> GetLastSyncDateAsync(int accountId)
        {
            var account = _accountRepository.TryGetAccount(accountId);
            // DateTime.MinValue is the earliest possible DateTime, so any real stored timestamp
            // compares as later than it.
            return Task.FromResult(account.HasValue ? account.Value.LastSync : DateTime.MinValue);
        }
    }
}
