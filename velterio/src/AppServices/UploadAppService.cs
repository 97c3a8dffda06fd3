/*
 * Uploads forms' result files to the server. First every file is checked for unanswered required
 * questions. If the device is offline the files are queued instead. Otherwise each file in turn is
 * locked or scheduled for locking, has empty SUM-calculated answers defaulted to "0", is uploaded
 * and is flagged as synced. Processing stops at the first failure, and files already sent stay
 * flagged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CSharpFunctionalExtensions;
using velterio.Helpers;
using velterio.Mappers;
using velterio.Models;
using dalvaNex.Files;
using dalvaNex.Forms;
using dalvaNex.StartupActions;
using sysaVia.Authentication;
using sysaVia.FileFormServices;
using sysaVia.Files;
using sysaVia.Forms;
using valmeRa.Connection;
using valmeRa.Upload;
using File = sysaVia.Files.File;

namespace velterio.AppServices
{
    public class UploadAppService : IUploadAppService
    {
        private readonly FormReadRepository _formRepository;
        private readonly FileRepository _fileRepository;
        private readonly RequiredQuestionCheckService _requiredQuestionCheckService;
        private readonly WcfToDomainMapper _wcfToDomainMapper;
        private readonly IConnectionService _connectionService;
        private readonly IUploadGateway _uploadGateway;
        private readonly ServerIdAllocationService _serverIdAllocationService;
        private readonly StartupActionRepository _startupActionRepository;

        public UploadAppService(
            FormReadRepository formRepository,
            FileRepository fileRepository,
            RequiredQuestionCheckService requiredQuestionCheckService,
            WcfToDomainMapper wcfToDomainMapper,
            IConnectionService connectionService,
            IUploadGateway uploadGateway,
            ServerIdAllocationService serverIdAllocationService,
            StartupActionRepository startupActionRepository)
        {
            _formRepository = formRepository;
            _fileRepository = fileRepository;
            _requiredQuestionCheckService = requiredQuestionCheckService;
            _wcfToDomainMapper = wcfToDomainMapper;
            _connectionService = connectionService;
            _uploadGateway = uploadGateway;
            _serverIdAllocationService = serverIdAllocationService;
            _startupActionRepository = startupActionRepository;
        }

        /// <summary>
        /// Each id is looked up with GetFileById, and the files are handed on in the same order as
        /// the ids.
        /// </summary>
        public async Task<Result> SendFilesToServer(Account acc, IEnumerable<int> fileIds)
        {
            var files = fileIds.Select(fileId => _fileRepository.GetFileById(fileId));

            return await InternalSendResultsToServer(acc, files);
        }

        public async Task<Result> SendFileToServer(Account acc, int fileId)
        {
            var file = _fileRepository.GetFileById(fileId);

            return await InternalSendResultsToServer(acc, new[] { file });
        }

        private async Task<Result> InternalSendResultsToServer(Account acc, IEnumerable<File> files)
        {
            // Every file is validated before anything is sent, so a single incomplete file blocks
            // the whole batch. The failure returned belongs to the first incomplete file in order.
            var resultList = files.Select(CheckForUnansweredQuestion).ToList();

            // Check if any are failing
            if (resultList.Any(x => x.IsFailure))
            {
                return resultList.First(x => x.IsFailure);
            }
            
            // Check if there is an internet connection, if not queue the file for later
            if (!await _connectionService.CheckConnectionAsync())
            {
                // The whole batch is queued and a failure is returned. UploadQueueService later
                // retries these files one at a time.
                AddFilesToUploadQueue(files.Select(x => x.Id));
                return Result.Failure($"You do not have internet connection. Your file has been queued to automatically upload next time you are connected.");
            }

            // Check files for SUM formulas and add defaults if not
            App.Bind.OverallProgress = 0;

            // The lock step comes before the upload, so a file whose upload fails is still locked
            // or scheduled for locking.
            foreach (var file in files)
            {
                LockIfNecessary(file.Id, file.FormId);
                
                var form = _formRepository.GetFormById(file.FormId);
                
                UpdateDefaultsIfNeeded(file, form);
                
                var sendResult = await TryUploadFile(acc, file);

                if (sendResult.IsFailure)
                {
                    return sendResult;
                }

                // Each file adds an equal share to the progress. For example, with 4 files
                // progress goes 0.25, 0.5, 0.75, 1.0. A failure leaves it partway.
                App.Bind.OverallProgress += 1d / files.Count();
            }

            return Result.Success();
        }

        /// <summary>
        /// Answers are matched to questions by QuestionId. Answers with no matching question, and
        /// questions that are not SUM-calculated, are left unchanged.
        /// </summary>
        private void UpdateDefaultsIfNeeded(File file, Form form)
        {
            if (file == null || form == null)
            {
                return;
            }
            
            var allAnswers = file.Sections.SelectMany(x => x.Answers);
            var formQuestions = form.AllSections.SelectMany(x => x.Questions);

            foreach (var answer in allAnswers)
            {
                if (answer == null)
                {
                    continue;
                }

                var formQuestion = formQuestions.FirstOrDefault(x => x.Id == answer.QuestionId);
                
                if (formQuestion == null)
                {
                    continue;
                }
                
                if (formQuestion.Settings.IsCalculated && formQuestion.Settings.CalcString.Contains("SUM"))
                {
                    if (string.IsNullOrEmpty(answer.Data?.Text))
                    {
                        answer.Data?.UpdateDefaultValue("0");
                    }
                }
            }
        }

        /// <summary>
        /// Nothing happens unless the form's LockOnUpload is true. A positive minimum age schedules
        /// the lock for later instead of locking now. For example, 48 hours gives a lock time two
        /// days after the upload, which StartupAppService applies on a later start. A zero or
        /// negative age locks and saves the file immediately.
        /// </summary>
        private void LockIfNecessary(int fileId, int formId)
        {
            var form = _formRepository.GetFormById(formId);

            if (form?.Settings.LockOnUpload != true)
            {
                return;
            }
            
            var file = _fileRepository.GetFileById(fileId);
            
            if (form.Settings.MinFileAgeToLockInHours > 0)
            {
                var whenToLock = DateTime.UtcNow + TimeSpan.FromHours(form.Settings.MinFileAgeToLockInHours);
                AddFileToLockQueue(fileId, whenToLock);
            }
            else
            {
                file.Lock();
                _fileRepository.SaveFile(file);
            }
        }

        private void AddFileToLockQueue(int fileId, DateTime whenToLock)
        {
            _startupActionRepository.SaveFileToAutolock(fileId, whenToLock);
        }

        private void AddFilesToUploadQueue(IEnumerable<int> fileIds)
        {
            fileIds.ToList().ForEach(id => _fileRepository.AddFileToUploadQueue(id));
        }

        /// <summary>
        /// The message reports the total count and shows the first unanswered question's text,
        /// shortened with "..." by StringTruncator to a limit of 30.
        /// </summary>
        private Result CheckForUnansweredQuestion(File file)
        {
            var form = _formRepository.GetFormById(file.FormId);

            var unansweredQuestions = _requiredQuestionCheckService.GetUnansweredRequiredQuestions(form, file);
            if (unansweredQuestions.Any())
            {
                return Result.Failure($"You cannot upload the file \'{file.FileName.Name}\' until {unansweredQuestions.Count()} question(s) have been answered.\n\nThe first question that needs to be answered is:\n" +
                                  $"\"{StringTruncator.TruncateLongString(unansweredQuestions.First().QuestionText, 30, "...")}\"");
            }

            return Result.Success();
        }

        /// <summary>
        /// Server file ids are set and already-synced images are removed on the mapped copy before
        /// sending. The local file is flagged as synced only when the gateway reports success.
        /// </summary>
        private async Task<Result> TryUploadFile(Account acc, File file)
        {
            var wcfFile = _wcfToDomainMapper.MapFileToWcf(file);
            var wcfAccount = _wcfToDomainMapper.MapAccountToWcf(acc);

            _serverIdAllocationService.SetServerFileIds(wcfFile);
            _serverIdAllocationService.RemoveSyncedImages(wcfFile);

            return await _uploadGateway
                .UploadFile(wcfAccount, wcfFile)
                .Tap(() => _fileRepository.FlagFileSynced(file.Id));
        }
    }
}
