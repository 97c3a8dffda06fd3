/*
 * Declares asynchronous retrieval of all catalogs for an account, plus a query that returns
 * pending catalog update ids, each inside a Result.
 */
using CSharpFunctionalExtensions;
using PSWCF27;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace valmeRa.Downloader
{
    public interface ICatalogDownloader
    {
        Task<Result<IEnumerable<Form_Catalog>>> GetCatalogs(Account account);
        Task<Result<IEnumerable<int>>> GetPendingCatalogUpdatesAsync(Account account);
    }
}
