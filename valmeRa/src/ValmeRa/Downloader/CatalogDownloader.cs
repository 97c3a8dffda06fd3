/*
 * Downloads form catalogs by plugging the catalog service calls into AbstractDownloader.
 * GetPendingCatalogUpdatesAsync returns the ids changed since the last sync, and GetCatalogs
 * downloads each of those catalogs in parallel. The inspect info sent with the id query comes from
 * IInspectInfoGetter for the account's id and business id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CSharpFunctionalExtensions;
using velterio.Common.ErrorLogger;
using velterio.Common.Services.Device;
using valmeRa.Connection;
using valmeRa.Persistence;
using valmeRa.Wcf;
using PSWCF27;
using Prism.Events;
using valmeRa.Reporting;

namespace valmeRa.Downloader
{
    public class CatalogDownloader : AbstractDownloader<Form_Catalog>, ICatalogDownloader
    {
        private readonly Lazy<IInspectInfoGetter> _inspectInfoGetter;

        public CatalogDownloader(Lazy<IErrorLogger> errorLogger, Lazy<IConnectionService> connectionService,
            Lazy<IPersistenceService> persistenceService, Lazy<IInspectInfoGetter> inspectInfoGetter,
            Lazy<IEventAggregator> eventAggregator, Lazy<IDevice> device, Lazy<IWcfProxyFactory> proxyFactory)
            : base(errorLogger, connectionService, persistenceService, eventAggregator, device, proxyFactory)
        {
            _inspectInfoGetter = inspectInfoGetter;
        }

        protected override string ProgressDisplayName => "Catalog";

        protected override async Task<Result<Form_Catalog>> GetNewItemForIdAsync(Account account, string deviceUniqueId, int id, IExtendedPSService proxy)
        {
            // Called once per id from DownloadInParallel, always on the shared proxy and with the
            // "[NA]" option unchanged.
            return await this.HandleErrorsForSyncAsync(x => x.GetCatalog(account.User_Login, account.User_Password, deviceUniqueId, id, "[NA]"), proxy);
        }

        protected override async Task<Result<IEnumerable<int>>> GetNewIdsAsync(Account account, string deviceUniqueId, IEnumerable<Inspect_Info> inspectInfo,
            DateTime lastSync, IExtendedPSService proxy)
        {
            // String.Empty and the trailing empty string are fixed arguments; the inspect info is
            // sent as an array.
            return await this.HandleErrorsForSyncAsync(x => x.GetCatalogsIfNew_IDS(account.User_Login, account.User_Password, deviceUniqueId, lastSync,
                    String.Empty, inspectInfo.ToArray(), ""), proxy)
                .Map(x => x.AsEnumerable());
        }

        protected override Task<IEnumerable<Inspect_Info>> GetInspectInfoAsync(Account account)
        {
            // Runs on the thread pool; if it throws, the base class sends empty inspect info
            // instead.
            return Task.Run<IEnumerable<Inspect_Info>>(() => _inspectInfoGetter.Value.GetCatalogInspectInfo(account.Account_Id, account.Business_Id));
        }

        /// <summary>
        /// A catalog returned with Catalog_Id 0 or below for requested id 8 gets -8, so it stays
        /// tied to the requested id.
        /// </summary>
        protected override Form_Catalog MarkAsDeletedIfNeeded(Form_Catalog resultValue, int id)
        {
            if (resultValue.Catalog_Id <= 0)
            {
                resultValue.Catalog_Id = -id;
            }
            return resultValue;
        }

        /// <summary>
        /// Full path: preflight, id query, then parallel download of each distinct id.
        /// </summary>
        public Task<Result<IEnumerable<Form_Catalog>>> GetCatalogs(Account account)
        {
            return GetUpdatedIfNeededAsync(account);
        }

        /// <summary>
        /// Lighter path that stops after the id query.
        /// </summary>
        public Task<Result<IEnumerable<int>>> GetPendingCatalogUpdatesAsync(Account account)
        {
            return GetPendingUpdatesAsync(account);
        }
    }
}
