/*
 * Declares an asynchronous lookup of an account's last sync date.
 */
using System;
using System.Threading.Tasks;

namespace valmeRa.Persistence
{
    public interface IPersistenceService
    {
        Task<DateTime> GetLastSyncDateAsync(int accountId);
    }
}
