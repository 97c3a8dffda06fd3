/*
 * Declares asynchronous attachment retrieval for an account. It can fetch one attachment by
 * attachment and form id, or all of a form's attachments. It can also turn a given set of
 * attachments into full attachments. Each outcome is wrapped in a Result.
 */
using CSharpFunctionalExtensions;
using PSWCF27;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace valmeRa.Downloader
{
    public interface IAttachmentDownloader
    {
        Task<Result<Form_Attachment>> FullDownloadAttachmentAsync(Account account, int attachmentId, int formId);

        Task<Result<IEnumerable<Form_Attachment>>> GetAttachmentsInFormNoImagesAsync(Account account, int formId);

        Task<Result<IEnumerable<Form_Attachment>>> GetFullAttachmentsForIds(IEnumerable<Form_Attachment> emptyAttachments, Account account);
    }
}
