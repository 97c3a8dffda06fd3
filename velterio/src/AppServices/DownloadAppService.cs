/*
 * Downloads account data from a remote service and writes it to local repositories. Each sync step
 * maps the domain account to a service account, fetches data through a downloader, and maps the
 * result to database types with WcfToDatabaseMapper. It then passes the mapped records to a store
 * method that splits them by the sign of their Id. Steps are chained as CSharpFunctionalExtensions
 * Results, so the first failure stops the rest of the chain. The full sync checks credentials
 * first and publishes progress events through Prism's event aggregator.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CSharpFunctionalExtensions;
using velterio.Common.Services.Device;
using velterio.Events;
using velterio.Mappers;
using dalvaNex.Accounts;
using dalvaNex.Entities;
using dalvaNex.Forms;
using valmeRa.AccountService;
using valmeRa.Downloader;
using Prism.Events;
using PSWCF27;
using System.Linq;
using WcfAccount = PSWCF27.Account;
using DomainAccount = sysaVia.Authentication.Account;

namespace velterio.AppServices
{
    public class DownloadAppService
    {
        /// <summary>
        /// Each downloader and the account service is wrapped in Lazy, so it is only created on the
        /// first .Value access.
        /// </summary>
        private readonly Lazy<IFormDownloader> _formDownloader;
        private readonly Lazy<ICatalogDownloader> _catalogDownloader;
        private readonly Lazy<IEntityDownloader> _entityDownloader;
        private readonly Lazy<IAttachmentDownloader> _attachmentDownloader;
        private readonly Lazy<IListDownloader> _listDownloader;
        private readonly Lazy<IAccountService> _accountService;
        private readonly IDevice _device;

        private readonly FormWriteRepository _formWriteRepository;
        private readonly FormReadRepository _formReadRepository;
        private readonly WcfToDatabaseMapper _databaseMapper;
        private readonly WcfToDomainMapper _domainMapper;
        private readonly AccountRepository _accountRepository;
        private readonly EntityWriteRepository _entityWriteRepository;
        private readonly IEventAggregator _eventAggregator;

        public DownloadAppService(
            Lazy<IFormDownloader> formDownloader,
            Lazy<ICatalogDownloader> catalogDownloader,
            Lazy<IEntityDownloader> entityDownloader,
            Lazy<IAttachmentDownloader> attachmentDownloader,
            Lazy<IListDownloader> listDownloader,
            Lazy<IAccountService> accountService,
            IDevice device,

            FormWriteRepository formRepository,
            FormReadRepository formReadRepository,
            WcfToDatabaseMapper databaseMapper,
            WcfToDomainMapper domainMapper,
            AccountRepository accountRepository,
            EntityWriteRepository entityWriteRepository,
            IEventAggregator eventAggregator
            )
        {
            _formDownloader = formDownloader;
            _catalogDownloader = catalogDownloader;
            _entityDownloader = entityDownloader;
            _attachmentDownloader = attachmentDownloader;
            _listDownloader = listDownloader;
            _accountService = accountService;
            _device = device;

            _formWriteRepository = formRepository;
            _formReadRepository = formReadRepository;
            _databaseMapper = databaseMapper;
            _domainMapper = domainMapper;
            _accountRepository = accountRepository;
            _entityWriteRepository = entityWriteRepository;
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Succeeds only when the service validates the login for this device and returns Status_Id
        /// 1. Any other status becomes a failure that carries the re-login message.
        /// </summary>
        private async Task<Result> CheckAccountCredentials(string login, string password)
        {
            return await _accountService
                .Value
                .ValidateAccountAsync(login, password, _device.UniqueDeviceKey, "[NI]")
                .Ensure(x => x.Status_Id == 1, "Your credentials have changed since you last logged in, you will need to log out and back in if you want to download or upload.");
        }

        /// <summary>
        /// Runs eight steps in a fixed order: credentials, lists, four entity types, forms, then
        /// catalogs. Each Bind runs only if everything before it succeeded. If Job fails, for
        /// example, progress stops at 2 of 7 and the account is not saved.
        /// </summary>
        public async Task<Result> SyncAllData(DomainAccount domainAccount)
        {
            // Taken before any download starts, so the time recorded by OnSync marks the beginning
            // of the sync, not its end.
            var startSyncTime = DateTime.UtcNow;
            var wcfAccount = _domainMapper.MapAccountToWcf(domainAccount);
            // A 0 of 0 event is published before the credential check, so listeners hear of the
            // sync even if it fails at once.
            PublishProgress(0, 0);
            return await CheckAccountCredentials(wcfAccount.User_Login, wcfAccount.User_Password)
                .Bind(async () => await SyncLists(wcfAccount))
                .Tap(() => PublishProgress(1, 7))
                .Bind(async () => await SyncEntity<Asset>(wcfAccount))
                .Tap(() => PublishProgress(2, 7))
                .Bind(async () => await SyncEntity<Job>(wcfAccount))
                .Tap(() => PublishProgress(3, 7))
                .Bind(async () => await SyncEntity<Project>(wcfAccount))
                .Tap(() => PublishProgress(4, 7))
                .Bind(async () => await SyncEntity<Business>(wcfAccount))
                .Tap(() => PublishProgress(5, 7))
                .Bind(async () => await SyncForms(wcfAccount))
                .Tap(() => PublishProgress(6, 7))
                .Bind(async () => await SyncCatalogs(wcfAccount))
                .Tap(() => PublishProgress(7, 7))
                .Tap(() =>
                {
                    domainAccount.OnSync(startSyncTime);
                    _accountRepository.SaveAccount(domainAccount);
                });
        }


        public async Task<Result> SyncAttachment(DomainAccount account, int attachmentId, int formId)
        {
            var wcfAccount = _domainMapper.MapAccountToWcf(account);
            return await SyncAttachment(wcfAccount, attachmentId, formId);
        }

        /// <summary>
        /// Downloads one form by id. Its attachments are stored before the form is mapped and
        /// stored, in the same order that SyncForms uses for all forms.
        /// </summary>
        public async Task<Result> SyncForm(DomainAccount account, int formId)
        {
            var wcfAccount = _domainMapper.MapAccountToWcf(account);
            return await _formDownloader.Value
                .GetFormAsync(wcfAccount, formId)
                .Tap(x => StoreAttachmentsInForms(new List<Form_Definition> { x }, wcfAccount.Account_Id))
                .Map(x => _databaseMapper.MapForm(x))
                .Tap(x => StoreChangeToDatabase(new List<FormDefinition> { x }, wcfAccount));
        }

        public async Task<Result> SyncAllAttachments(DomainAccount account)
        {
            var wcfAccount = _domainMapper.MapAccountToWcf(account);
            return await SyncAttachments(wcfAccount);
        }

        /// <summary>
        /// Fetches full content for every local attachment that has none yet. The whole step fails
        /// if any returned attachment is null.
        /// </summary>
        private async Task<Result> SyncAttachments(WcfAccount account)
        {
            var attachments = GetAttachmentsThatNeedUpdates(account.Account_Id);
            return await _attachmentDownloader.Value.GetFullAttachmentsForIds(attachments, account)
                .Ensure(x => !x.Any(a => a == null), "A downloaded attachment was null")
                .Map(x => x.Select(a => _databaseMapper.MapAttachment(a)))
                .Tap(x => SaveAttachmentChanges(x, account.Account_Id));
        }

        /// <summary>
        /// Note that the constructor takes the total first and the current step second, which is
        /// the reverse of this method's parameter order.
        /// </summary>
        private void PublishProgress(int current, int total)
        {
            var majorDownloadProgress = new MajorDownloadProgress(total, current);
            _eventAggregator.GetEvent<MajorDownloadProgressEvent>().Publish(majorDownloadProgress);
        }

        /// <summary>
        /// Downloads one attachment by attachment and form id and saves it directly, without the
        /// Id-sign split used for bulk saves.
        /// </summary>
        private async Task<Result> SyncAttachment(WcfAccount account, int attachmentId, int formId)
        {
            
            return await _attachmentDownloader.Value
                .FullDownloadAttachmentAsync(account, attachmentId, formId)
                .Map(x => _databaseMapper.MapAttachment(x)).Tap(x => _formWriteRepository.SaveAttachment(x, account.Account_Id));
        }


        private async Task<Result> SyncLists(WcfAccount account)
        {
            // The two Ensure checks run before any mapping, so a null list or an unrecognised
            // parent type leaves the database untouched for this step.
            return await _entityDownloader.Value.GetNewEntityGroupsIfNeededAsync<Option_List>(account)
                .Ensure(x => !x.Any(l => l == null), "A downloaded list was null")
                .Ensure(x => !x.Any(l => !ListParentsCanBeMapped(l)), "A parent list was of an unrecognised type")
                .Map(x => x.Select(l => _databaseMapper.MapOptionList(l)))
                .Tap(x => StoreChangeToDatabase(x, account));
        }

        /// <summary>
        /// Walks the Parent_Group chain recursively. It returns true when the chain ends in null
        /// and false as soon as a parent is not an Option_List. For example, a list whose parent is
        /// an Option_List with no parent gives true, while a parent of any other group type gives
        /// false.
        /// </summary>
        private bool ListParentsCanBeMapped(Option_List list)
        {
            if (list.Parent_Group == null)
            {
                return true;
            }

            return list.Parent_Group is Option_List parent && ListParentsCanBeMapped(parent);
        }

        /// <summary>
        /// Generic over the four entity types synced in SyncAllData. Every downloaded entity is
        /// mapped through MapBaseEntity before the store step.
        /// </summary>
        private async Task<Result> SyncEntity<T>(WcfAccount account) where T : Base_Entity
            => await _entityDownloader.Value.GetNewEntitiesIfNeededAsync<T>(account)
                .Map(x => x.Select(e => _databaseMapper.MapBaseEntity(e)))
                .Tap(x => StoreEntityChangeToDatabase(x, account));


        private async Task<Result> SyncForms(WcfAccount account)
            => await _formDownloader.Value.GetFormsAsync(account)
                .Ensure(x => x != null, "A downloaded form was null")
                .Tap(x =>
                {
                    var attachments = GetAttachmentsInForms(x).Select(a => _databaseMapper.MapAttachment(a)).ToList();
                    SaveAttachmentChanges(attachments, account.Account_Id);
                })
                .Map(x => x.Select(f => _databaseMapper.MapForm(f)))
                .Tap(x => this.StoreChangeToDatabase(x, account));

        private async Task<Result> SyncCatalogs(WcfAccount account)
            => await _catalogDownloader.Value.GetCatalogs(account)
                .Map(x => x.Select(c => _databaseMapper.MapCatalog(c)))
                .Tap(x => StoreChangeToDatabase(x, account));

        /// <summary>
        /// Splits the mapped records on Id. Records with Id 0 or below go to the join-deletion
        /// call, and those above 0 go to the save call. The catalog, group, entity and attachment
        /// versions below follow the same split.
        /// </summary>
        private void StoreChangeToDatabase(IEnumerable<FormDefinition> forms, WcfAccount account)
        {
            // Both Where calls are materialised with ToList before either repository call runs.
            var newForms = forms.Where(x => x.Id <= 0).ToList();
            var existingForms = forms.Where(x => x.Id > 0).ToList();
            _formWriteRepository.DeleteFormJoins(newForms, account.Account_Id);
            _formWriteRepository.SaveForms(existingForms, account.Account_Id);
        }

        private void StoreChangeToDatabase(IEnumerable<FormCatalog> catalogs, WcfAccount account)
        {
            var newCatalogs = catalogs.Where(x => x.Id <= 0).ToList();
            var existingCatalogs = catalogs.Where(x => x.Id > 0).ToList();
            _formWriteRepository.DeleteCatalogJoins(newCatalogs, account.Account_Id);
            _formWriteRepository.SaveCatalogs(existingCatalogs, account.Account_Id);
        }

        /// <summary>
        /// Used for option lists. The new() and BaseEntityGroup constraints match the mapped list
        /// type that SyncLists passes in.
        /// </summary>
        private void StoreChangeToDatabase<T>(IEnumerable<T> groups, WcfAccount account) where T : BaseEntityGroup, new()
        {
            var newGroups = groups.Where(x => x.Id <= 0).ToList();
            var existingGroups = groups.Where(x => x.Id > 0).ToList();
            _entityWriteRepository.DeleteGroupsRelations(account.Account_Id, newGroups);
            _entityWriteRepository.SaveGroups(account.Account_Id, existingGroups);
        }

        /// <summary>
        /// The type argument is passed on to DeleteEntityRelations, so relation deletion is chosen
        /// per entity type.
        /// </summary>
        private void StoreEntityChangeToDatabase<T>(IEnumerable<T> entities, WcfAccount account) where T : BaseEntity, new()
        {
            var newEntities = entities.Where(x => x.Id <= 0).ToList();
            var existingEntities = entities.Where(x => x.Id > 0).ToList();
            _entityWriteRepository.DeleteEntityRelations<T>(account.Account_Id, newEntities);
            _entityWriteRepository.SaveEntities(account.Account_Id, existingEntities);
        }

        /// <summary>
        /// Runs the same query that SyncAttachments uses, so the count matches what a full
        /// attachment sync would request at that moment.
        /// </summary>
        public int GetNumAttachmentsToDownload(int accountId)
        {
            return GetAttachmentsThatNeedUpdates(accountId).Count();
        }

        /// <summary>
        /// A local attachment needs an update when its Attachment content is null. Each match is
        /// mapped back to the service type so that it can be passed to the downloader.
        /// </summary>
        private IEnumerable<Form_Attachment> GetAttachmentsThatNeedUpdates(int accountId)
        {
            return _formReadRepository
                .GetAttachmentsForAccount(accountId)
                .Where(x => x.Attachment == null)
                .Select(x => _databaseMapper.MapDatabaseAttachment(x));
        }

        /// <summary>
        /// Forms with a null Attachments array count as having none, and null entries are dropped.
        /// For example, forms holding [a, null] and null give just [a].
        /// </summary>
        private IEnumerable<Form_Attachment> GetAttachmentsInForms(IEnumerable<Form_Definition> wcfForms)
        {
            return wcfForms
                .SelectMany(x => x.Attachments ?? new Form_Attachment[0])
                .Where(x => x != null)
                .ToList();
        }

        /// <summary>
        /// Used by SyncForm to save the attachments of a single downloaded form.
        /// </summary>
        private void StoreAttachmentsInForms(IEnumerable<Form_Definition> wcfForms, int accountId)
        {
            var attachments = GetAttachmentsInForms(wcfForms).Select(x => _databaseMapper.MapAttachment(x));
            SaveAttachmentChanges(attachments, accountId);
        }

        private void SaveAttachmentChanges(IEnumerable<FormAttachment> attachments, int accountId)
        {
            // A null or empty input returns before either repository call is made.
            if (attachments == null || !attachments.Any())
            {
                return;
            }
            
            var newAttachments = attachments.Where(x => x.Id <= 0).ToList();
            var existingAttachments = attachments.Where(x => x.Id > 0).ToList();
            _formWriteRepository.DeleteAttachmentJoins(newAttachments, accountId);
            _formWriteRepository.SaveAttachments(existingAttachments, accountId);
        }
    }
}
