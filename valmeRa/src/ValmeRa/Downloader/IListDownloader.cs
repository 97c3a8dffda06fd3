/*
 * Declares asynchronous Option_List access for an account: all lists, the ids of pending lists, or
 * a single list fetched by its group id.
 */
using CSharpFunctionalExtensions;
using PSWCF27;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace valmeRa.Downloader
{
    public interface IListDownloader
    {
        Task<Result<IEnumerable<Option_List>>> GetListsAsync(Account account);
        Task<Result<IEnumerable<int>>> GetPendingListsAsync(Account account);
        Task<Result<Option_List>> GetListAsync(Account account, int groupId);
    }
}
