/*
 * Supplies the form-definition specifics to AbstractDownloader: how to list changed form ids,
 * fetch one form, load the form inspect info for the account's business, and adjust a fetched
 * form's id. The public methods simply forward to the base class's update, pending-id and
 * single-item operations, so the sync flow itself lives in the base class.
 */
using CSharpFunctionalExtensions;
using Prism.Events;
using velterio.Common.ErrorLogger;
using velterio.Common.Services.Device;
using valmeRa.Connection;
using valmeRa.Persistence;
using valmeRa.Wcf;
using PSWCF27;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace valmeRa.Downloader
{
    public class FormDownloader : AbstractDownloader<Form_Definition>, IFormDownloader
    {
        private readonly Lazy<IInspectInfoGetter> _inspectInfoGetter;

        public FormDownloader(
            Lazy<IErrorLogger> errorLogger,
            Lazy<IConnectionService> connectionService,
            Lazy<IPersistenceService> persistenceService,
            Lazy<IInspectInfoGetter> inspectInfoGetter,
            Lazy<IEventAggregator> eventAggregator,
            Lazy<IDevice> device,
            Lazy<IWcfProxyFactory> proxyFactory)
            : base(errorLogger, connectionService, persistenceService, eventAggregator, device, proxyFactory)
        {
            _inspectInfoGetter = inspectInfoGetter;
        }

        protected override string ProgressDisplayName => "Form";

        protected override async Task<Result<Form_Definition>> GetNewItemForIdAsync(Account account, string deviceUniqueId, int id, IExtendedPSService proxy) =>
            await HandleErrorsForSyncAsync(x => x.GetForm(account.User_Login, account.User_Password, deviceUniqueId, id, "[ANI]"), proxy);

        /// <summary>
        /// inspectInfo may be null here, in which case a null array is sent. On success, Map
        /// exposes the returned int array as an enumerable.
        /// </summary>
        protected override async Task<Result<IEnumerable<int>>> GetNewIdsAsync(Account account, string deviceUniqueId, IEnumerable<Inspect_Info> inspectInfo, System.DateTime lastSync, IExtendedPSService proxy) =>
            (await HandleErrorsForSyncAsync(x => x.GetFormsIfNew_IDS(account.User_Login, account.User_Password, deviceUniqueId, lastSync, String.Empty, inspectInfo?.ToArray(), 0, String.Empty), proxy))
                .Map(x => x.AsEnumerable());

        /// <summary>
        /// The synchronous inspect info lookup runs on the thread pool through Task.Run so that the
        /// caller can await it.
        /// </summary>
        protected override Task<IEnumerable<Inspect_Info>> GetInspectInfoAsync(Account account) => Task.Run<IEnumerable<Inspect_Info>>(() => _inspectInfoGetter.Value.GetFormInspectInfo(account.Account_Id, account.Business_Id));

        /// <summary>
        /// A returned form whose Form_Id is zero or negative gets the negated requested id. For
        /// example, requesting 42 and receiving Form_Id 0 yields -42, while a positive Form_Id is
        /// left as is.
        /// </summary>
        protected override Form_Definition MarkAsDeletedIfNeeded(Form_Definition resultValue, int id)
        {
            if (resultValue.Form_Id <= 0)
                resultValue.Form_Id = -id;

            return resultValue;
        }

        public Task<Result<IEnumerable<Form_Definition>>> GetFormsAsync(Account account) => GetUpdatedIfNeededAsync(account);

        public Task<Result<IEnumerable<int>>> GetPendingFormUpdatesAsync(Account account) => GetPendingUpdatesAsync(account);

        public async Task<Result<Form_Definition>> GetFormAsync(Account account, int formId) => await GetSingleItemAsync(account, formId);
    }
}
