/*
 * Downloads form attachments for an account from the WCF service. Each public method runs the
 * inherited preflight (account id, connectivity, last sync date), publishes a status message and
 * opens a proxy. FullDownloadAttachmentAsync fetches one attachment, and
 * GetAttachmentsInFormNoImagesAsync lists a form's attachments with the "[NI][ND]" option.
 * GetFullAttachmentsForIds fetches each given attachment through the base DownloadInParallel. The
 * id-based hooks of the base class throw NotSupportedException, so the inherited
 * GetSingleItemAsync and update-check paths cannot complete for this type.
 */
using velterio.Common.ErrorLogger;
using velterio.Common.Services.Device;
using velterio.Common.Utility.Log;
using valmeRa.Connection;
using valmeRa.Events;
using valmeRa.Network;
using valmeRa.Persistence;
using valmeRa.Wcf;
using CSharpFunctionalExtensions;
using Prism.Events;
using PSWCF27;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using valmeRa.Reporting;

namespace valmeRa.Downloader
{
    public class AttachmentDownloader : AbstractDownloader<Form_Attachment>, IAttachmentDownloader
    {
        /// <summary>
        /// Kept here as well because the base class's copies are private.
        /// </summary>
        private readonly Lazy<IEventAggregator> _eventAggregator;
        private readonly Lazy<IDevice> _device;

        public AttachmentDownloader(Lazy<IErrorLogger> errorLogger, Lazy<IConnectionService> connectionService,
            Lazy<IEventAggregator> eventAggregator, Lazy<IDevice> device, Lazy<IWcfProxyFactory> proxyFactory, Lazy<IPersistenceService> persistenceService)
            : base(errorLogger, connectionService, persistenceService, eventAggregator, device, proxyFactory)
        {
            _eventAggregator = eventAggregator;
            _device = device;
        }

        /// <summary>
        /// Gives progress texts such as "Downloading Documents" and errors such as "Error
        /// downloading Documents, {0}".
        /// </summary>
        protected override string ProgressDisplayName => "Document";

        public async Task<Result<Form_Attachment>> FullDownloadAttachmentAsync(Account account, int attachmentId, int formId)
        {
            var deviceUniqueId = _device.Value.UniqueDeviceKey;
            var result = await DoPreflightCheckAsync(account);
            if (result.IsFailure)
            {
                return Result.Failure<Form_Attachment>(result.Error);
            }

            PublishMessage("Downloading Document");

            var proxy = await CreateProxyAsync(CancellationToken.None);

            // The service call is wrapped by HandleErrorsForSyncAsync into a Result; the final
            // string argument is passed empty.
            return await this.HandleErrorsForSyncAsync(x => x.GetAttachment(account.User_Login, account.User_Password,
                    _device.Value.UniqueDeviceKey, formId, attachmentId, ""), proxy)
                .Tap(() => proxy.Close());
        }


        public async Task<Result<IEnumerable<Form_Attachment>>> GetAttachmentsInFormNoImagesAsync(Account account, int formId)
        {
            var result = await DoPreflightCheckAsync(account);
            if (result.IsFailure)
            {
                return Result.Failure<IEnumerable<Form_Attachment>>(result.Error);
            }

            PublishMessage("Downloading Documents");
            var proxy = await CreateProxyAsync(CancellationToken.None);

            // The option string is sent unchanged, and the returned array is exposed as an
            // IEnumerable.
            return await this.HandleErrorsForSyncAsync(x => x.GetAttachments(account.User_Login, account.User_Password,
                    _device.Value.UniqueDeviceKey, formId, "[NI][ND]"), proxy)
                .Map(x => x.AsEnumerable())
                .Tap(() => proxy.Close());
        }

        private void PublishMessage(string message)
        {
            var progress = new DownloadProgress(message);
            // The null-conditional skips publishing when GetEvent returns null.
            _eventAggregator.Value.GetEvent<DownloadProgressEvent>()?.Publish(progress);
        }

        /// <summary>
        /// Re-fetches every given attachment by its Form_Id and Attachment_Id, up to 8 at a time on
        /// one shared proxy. The first failure stops the batch, and the error names that
        /// Attachment_Id. DownloadInParallel is synchronous, so the returned task finishes only
        /// after all downloads end.
        /// </summary>
        public async Task<Result<IEnumerable<Form_Attachment>>> GetFullAttachmentsForIds(IEnumerable<Form_Attachment> emptyAttachments, Account account)
        {
            var result = await DoPreflightCheckAsync(account);
            if (result.IsFailure)
            {
                return Result.Failure<IEnumerable<Form_Attachment>>(result.Error);
            }

            PublishMessage("Downloading attachments");

            var proxy = await CreateProxyAsync(CancellationToken.None);
            string deviceUniqueId = _device.Value.UniqueDeviceKey;
            return DownloadInParallel(x => GetFullAttachment(account, deviceUniqueId, x, proxy), x => x.Attachment_Id, emptyAttachments)
                .Tap(() => proxy.Close());
        }

        /// <summary>
        /// Reads only Form_Id and Attachment_Id from emptyAttachment.
        /// </summary>
        protected async Task<Result<Form_Attachment>> GetFullAttachment(Account account, string deviceUniqueId, Form_Attachment emptyAttachment,
            IExtendedPSService proxy)
        {
            return await this.HandleErrorsForSyncAsync(x => x.GetAttachment(account.User_Login, account.User_Password, deviceUniqueId, emptyAttachment.Form_Id,
                emptyAttachment.Attachment_Id, ""), proxy);
        }

        /// <summary>
        /// The base id-based update paths reach this override and throw.
        /// </summary>
        protected override Task<Result<IEnumerable<int>>> GetNewIdsAsync(Account account, string deviceUniqueId, IEnumerable<Inspect_Info> inspectInfo,
            DateTime lastSync, IExtendedPSService proxy)
        {
            throw new NotSupportedException();
        }

        protected override Task<IEnumerable<Inspect_Info>> GetInspectInfoAsync(Account account)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Applied to each result in GetFullAttachmentsForIds. An attachment returned with
        /// Attachment_Id 0 or below for requested id 17 gets -17, which keeps it tied to the
        /// request while its sign sets it apart from positive ids.
        /// </summary>
        protected override Form_Attachment MarkAsDeletedIfNeeded(Form_Attachment resultValue, int id)
        {
            if (resultValue.Attachment_Id <= 0)
            {
                resultValue.Attachment_Id = -id;
            }
            return resultValue;
        }

        protected override Task<Result<Form_Attachment>> GetNewItemForIdAsync(Account account, string deviceUniqueId, int id,
            IExtendedPSService proxy)
        {
            throw new NotSupportedException();
        }
    }
}
