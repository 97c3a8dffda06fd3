/*
 * Retries uploads for files waiting in the database upload queue, using the account of each file's
 * author. A flag makes a call that arrives while a run is in progress return success immediately
 * without uploading anything.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CSharpFunctionalExtensions;
using velterio.Models;
using dalvaNex.Accounts;

namespace velterio.AppServices
{
    public class UploadQueueService
    {
        private static readonly object queueLocker = new object();

        private readonly IUploadAppService _uploadAppService;
        private readonly AccountRepository _accountRepository;
        private bool isAttemptingQueue;

        public UploadQueueService(
            IUploadAppService uploadAppService,
            AccountRepository accountRepository)
        {
            _uploadAppService = uploadAppService;
            _accountRepository = accountRepository;
        }

        public async Task<Result> AttemptQueuedUploads()
        {
            // An overlapping call reports success even though this call uploaded nothing.
            if (isAttemptingQueue)
            {
                return Result.Success();
            }

            isAttemptingQueue = true;
            try
            {
                return await InternalAttemptQueuedUploads();
            }
            finally
            {
                // Reset whether the run completes or throws, so later attempts can start.
                isAttemptingQueue = false;
            }
        }

        /// <summary>
        /// This method is public, and calling it directly bypasses the in-progress flag.
        /// </summary>
        public async Task<Result> InternalAttemptQueuedUploads()
        {
            var queuedResultFiles = App.Database.GetQueuedResultFiles();

            if (!queuedResultFiles.Any())
            {
                return Result.Success();
            }

            foreach (var resultFile in queuedResultFiles)
            {
                // Queued files whose author has no stored account are skipped and stay in the
                // queue.
                var maybeAccount = _accountRepository.TryGetAccount(resultFile.Author_Id);

                if (!maybeAccount.HasNoValue)
                {
                    var result = await _uploadAppService.SendFileToServer(maybeAccount.Value, resultFile.Id);

                    // The first failure stops the loop, and the remaining queued files wait for
                    // the next attempt. When offline, SendFileToServer queues the file again and
                    // fails, so the loop ends at the first file.
                    if (result.IsFailure)
                    {
                        return result;
                    }
                }
            }

            return Result.Success();
        }
    }
}
