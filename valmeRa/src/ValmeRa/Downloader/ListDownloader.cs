/*
 * Supplies option-list specifics to AbstractDownloader and builds each fetched list in three
 * chained steps: fetch the list, fill its items if absent, then fetch its parent group. The Bind
 * chain stops at the first failure. The parent step calls GetNewItemForIdAsync again, so each
 * ancestor is fetched with its own items and parent in turn. Public methods forward to the base
 * class's update, pending-id and single-item operations.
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
    public class ListDownloader : AbstractDownloader<Option_List>, IListDownloader
    {
        private readonly Lazy<IInspectInfoGetter> _inspectInfoGetter;

        public ListDownloader(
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

        protected override string ProgressDisplayName => "List";

        /// <summary>
        /// All three steps use the same proxy instance, so the list, its items and every ancestor
        /// are fetched through it.
        /// </summary>
        protected override async Task<Result<Option_List>> GetNewItemForIdAsync(Account account, string deviceUniqueId, int id, IExtendedPSService proxy) =>
            await HandleErrorsForSyncAsync(x => x.GetList(account.User_Login, account.User_Password, deviceUniqueId, id, String.Empty), proxy)
                .Bind(x => AddItemsToListAsync(x, account, deviceUniqueId, proxy))
                .Bind(x => AddParentsToListAsync(x, account, deviceUniqueId, proxy));

        private async Task<Result<Option_List>> AddParentsToListAsync(Option_List list, Account account, string deviceUniqueId, IExtendedPSService proxy)
        {
            // A parent is fetched only when a positive parent id is set and no parent object is
            // attached yet; for example, Parent_Group_Id 7 with Parent_Group null triggers a fetch
            // of list 7.
            if (list.Parent_Group_Id > 0 && list.Parent_Group == null)
            {
                // Tap assigns the parent only when its fetch succeeds.
                var parentResult = await GetNewItemForIdAsync(account, deviceUniqueId, list.Parent_Group_Id, proxy)
                    .Tap(x => list.Parent_Group = x);

                // A failed parent fetch fails the whole list, returning the parent's error instead
                // of the partly built child.
                if (parentResult.IsFailure)
                    return parentResult;
            }
            return Result.Success(list);
        }

        private async Task<Result<Option_List>> AddItemsToListAsync(Option_List list, Account account, string deviceUniqueId, IExtendedPSService proxy)
        {
            // Items are requested only when the collection is null; a non-null empty collection
            // counts as already loaded.
            if (list.Items == null)
            {
                // The items query uses the Group_Id of the list the server returned, not the id
                // that was requested.
                return await HandleErrorsForSyncAsync(x => x.GetListItems(account.User_Login, account.User_Password, deviceUniqueId, list.Group_Id, String.Empty), proxy)
                    .Map(x =>
                    {
                        list.Items = x;
                        return list;
                    });
            }
            return Result.Success(list);
        }


        /// <summary>
        /// inspectInfo must be non-null, since ToArray is called on it directly.
        /// </summary>
        protected override async Task<Result<IEnumerable<int>>> GetNewIdsAsync(Account account, string deviceUniqueId, IEnumerable<Inspect_Info> inspectInfo, System.DateTime lastSync, IExtendedPSService proxy) =>
            (await HandleErrorsForSyncAsync(x => x.GetListsIfNew_IDS(account.User_Login, account.User_Password, deviceUniqueId, lastSync, String.Empty, inspectInfo.ToArray(), 0, String.Empty), proxy))
                .Map(x => x.AsEnumerable());

        protected override async Task<IEnumerable<Inspect_Info>> GetInspectInfoAsync(Account account) => await Task.Run(() => _inspectInfoGetter.Value.GetListInspectInfo(account.Account_Id, account.Business_Id));

        /// <summary>
        /// A Group_Id of zero or less becomes the negated requested id, so requesting 5 and
        /// receiving 0 stores -5.
        /// </summary>
        protected override Option_List MarkAsDeletedIfNeeded(Option_List resultValue, int id)
        {
            if (resultValue.Group_Id <= 0)
                resultValue.Group_Id = -id;

            return resultValue;
        }

        public async Task<Result<IEnumerable<Option_List>>> GetListsAsync(Account account) => await GetUpdatedIfNeededAsync(account);

        public async Task<Result<IEnumerable<int>>> GetPendingListsAsync(Account account) => await GetPendingUpdatesAsync(account);

        public async Task<Result<Option_List>> GetListAsync(Account account, int groupId) => await GetSingleItemAsync(account, groupId);
    }
}
