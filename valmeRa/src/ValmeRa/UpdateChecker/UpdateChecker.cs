/*
 * Asks several downloaders in parallel which items have pending updates for an account, and
 * returns their ids keyed by item type. It also checks separately whether one form id is among the
 * account's forms. The downloaders are held lazily, so none is created until a check first reads
 * its Value. The entity downloader serves five of the seven queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CSharpFunctionalExtensions;
using velterio.Common.Services.Health;
using valmeRa.Downloader;

namespace valmeRa.UpdateChecker
{
    public class UpdateChecker : IUpdateChecker
    {
        private readonly Lazy<IFormDownloader> _formDownloader;
        private readonly Lazy<ICatalogDownloader> _catalogDownloader;
        private readonly Lazy<IEntityDownloader> _entityDownloader;

        public UpdateChecker(Lazy<IFormDownloader> formDownloader, Lazy<ICatalogDownloader> catalogDownloader, Lazy<IEntityDownloader> entityDownloader)
        {
            _formDownloader = formDownloader;
            _catalogDownloader = catalogDownloader;
            _entityDownloader = entityDownloader;
        }

        /// <summary>
        /// Awaits all seven queries together. Task.WhenAll returns results in argument order:
        /// position 0 is forms, 1 catalogs, 2 to 5 the four entity types and 6 option lists, and
        /// the dictionary below depends on that order. If any query reports failure or any call
        /// throws, the whole check returns the same generic failure with no partial results.
        /// </summary>
        public async Task<Result<Dictionary<Type, IEnumerable<int>>>> CheckAllUpdates(PSWCF27.Account account)
        {
            try
            {
                var results = await Task.WhenAll(
                    _formDownloader.Value.GetPendingFormUpdatesAsync(account),
                    _catalogDownloader.Value.GetPendingCatalogUpdatesAsync(account),
                    _entityDownloader.Value.GetPendingEntityUpdatesAsync<PSWCF27.Asset>(account),
                    _entityDownloader.Value.GetPendingEntityUpdatesAsync<PSWCF27.Project>(account),
                    _entityDownloader.Value.GetPendingEntityUpdatesAsync<PSWCF27.Job>(account),
                    _entityDownloader.Value.GetPendingEntityUpdatesAsync<PSWCF27.Business>(account),
                    _entityDownloader.Value.GetPendingEntityGroupUpdatesAsync<PSWCF27.Option_List>(account)
                );

                if (results.Any(x => x.IsFailure))
                {
                    return Result.Failure<Dictionary<Type, IEnumerable<int>>>("CheckAllUpdates failed");
                }

                // Every result is a success by this point, so reading Value cannot throw.
                var formIds = results.Select(x => x.Value);

                return Result.Success(new Dictionary<Type, IEnumerable<int>>
                {
                    {typeof(PSWCF27.Form_Definition), formIds.ElementAt(0)},
                    {typeof(PSWCF27.Form_Catalog), formIds.ElementAt(1)},
                    {typeof(PSWCF27.Asset),  formIds.ElementAt(2)},
                    {typeof(PSWCF27.Project),  formIds.ElementAt(3)},
                    {typeof(PSWCF27.Job),  formIds.ElementAt(4)},
                    {typeof(PSWCF27.Business),  formIds.ElementAt(5)},
                    {typeof(PSWCF27.Option_List),  formIds.ElementAt(6)},
                });
            }
            catch (Exception)
            {
            }

            return Result.Failure<Dictionary<Type, IEnumerable<int>>>("CheckAllUpdates failed");
        }
        
        /// <summary>
        /// Succeeds with true only when the fetched forms include formId. A successful fetch that
        /// yields null counts as false, and a failed fetch passes its error through.
        /// </summary>
        public async Task<Result<bool>> CheckFormForUpdatesAsync(PSWCF27.Account account, int formId)
        {
            var formsResult = await _formDownloader.Value.GetFormsAsync(account);
            
            if (formsResult.IsSuccess)
            {
                var forms = formsResult.Value;
                return Result.Success(forms?.Any(x => x.Form_Id == formId) ?? false);
            }
            
            return Result.Failure<bool>(formsResult.Error);
        }
    }
}
