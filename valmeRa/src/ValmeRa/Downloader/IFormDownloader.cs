/*
 * Declares asynchronous form definition access for an account: all forms, the ids of pending form
 * updates, or one form by its id, each inside a Result.
 */
using CSharpFunctionalExtensions;
using PSWCF27;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace valmeRa.Downloader
{
    public interface IFormDownloader
    {
        Task<Result<IEnumerable<Form_Definition>>> GetFormsAsync(Account account);
        Task<Result<IEnumerable<int>>> GetPendingFormUpdatesAsync(Account account);
        Task<Result<Form_Definition>> GetFormAsync(Account account, int formId);
    }
}
