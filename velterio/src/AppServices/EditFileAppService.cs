/*
 * Carries out user-initiated file actions: rename, duplicate, lock, delete and export. Each action
 * first prompts or confirms through a dialog and returns without changes when the user declines.
 * Changes go through FileRepository by loading the file, calling a domain method on it and saving
 * it back. Lock and delete have bulk versions that confirm once for the whole set. Export maps the
 * stored file to the service format, serializes it to XML, writes it with WriteToFileService and
 * then tells the user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using velterio.Common.AnalyticsLogger;
using velterio.Mappers;
using velterio.Services.Database;
using velterio.Services.Dialog;
using dalvaNex.Files;
using PSWCF27;

namespace velterio.AppServices
{
    public class EditFileAppService
    {
        private readonly FileRepository _fileRepository;
        private readonly CreateFileAppService _createFileAppService;
        private readonly WcfToDatabaseMapper _wcfToDatabaseMapper;
        private readonly WriteToFileService _writeToFileService;
        private readonly IDialogService _dialogService;
        private readonly IAnalyticsLogger _analyticsLogger;
        
        public EditFileAppService(
            FileRepository fileRepository,
            CreateFileAppService createFileAppService,
            WcfToDatabaseMapper wcfToDatabaseMapper,
            WriteToFileService writeToFileService,
            IDialogService dialogService,
            IAnalyticsLogger analyticsLogger)
        {
            _fileRepository = fileRepository;
            _createFileAppService = createFileAppService;
            _wcfToDatabaseMapper = wcfToDatabaseMapper;
            _writeToFileService = writeToFileService;
            _dialogService = dialogService;
            _analyticsLogger = analyticsLogger;
        }
        
        /// <summary>
        /// The old name is shown as the placeholder; the entered text reaches ManualRenameFile as
        /// typed.
        /// </summary>
        public async Task RenameFile(int fileId, string oldName)
        {
            var bob = new PromptConfig
            {
                Title = "Rename File",
                Message = "New File Name:",
                Placeholder = oldName,
                InputType = InputType.Default
            };
            var result = await UserDialogs.Instance.PromptAsync(bob);
            if (!result.Ok) return;
            var file = _fileRepository.GetFileById(fileId);
            file.ManualRenameFile(result.Text);
            _fileRepository.SaveFile(file);
        }

        public async Task DuplicateFile(int fileId, string oldName)
        {
            var confirmed = await Strings.ConfirmDuplicateFileAlert(oldName);
            if (!confirmed) return;
            // Task.Run moves duplication off the calling thread; awaiting it means the caller
            // resumes only after the copy completes.
            await Task.Run(() => _createFileAppService.DuplicateFile(fileId));
        }

        public async Task LockFile(int fileId, string fileName, bool isLocked)
        {
            // Relies on the caller's isLocked value rather than re-reading the file.
            if (isLocked)
            {
                await _dialogService.ShowAlertAsync(
                    "File is Already Locked",
                    "Cannot lock a file that has already been locked.",
                    "Okay");
                return;
            }

            var confirmed = await Strings.ConfirmLockAlert(fileName);
            if (!confirmed) return;
            InternalLockFile(fileId);
            // Logged only after a confirmed lock, with the current stack trace to record which
            // path led to it.
            _analyticsLogger.LogAnalyticsEvent("FileLocked", ("StackTrace", Environment.StackTrace));
        }

        private void InternalLockFile(int fileId)
        {
            var file = _fileRepository.GetFileById(fileId);
            file.Lock();
            _fileRepository.SaveFile(file);
        }

        /// <summary>
        /// One confirmation covers every id; unlike LockFile there is no already-locked alert and
        /// no analytics event.
        /// </summary>
        public async Task LockFiles(IEnumerable<int> fileIds)
        {
            var confirmed = await Strings.ConfirmLockAlert("these files");
            if (!confirmed) return;
            // Each id is loaded, locked and saved on its own; an exception stops the remaining
            // ids.
            fileIds.ToList().ForEach(InternalLockFile);
        }

        public async Task DeleteFile(int fileId, string fileName)
        {
            var confirmed = await Strings.ConfirmDeleteAlert(fileName, doubleConfirm: true);
            if (!confirmed) return;
            // The file is removed only after the confirmation returns true.
            _fileRepository.FullDeleteFile(fileId);
        }

        public async Task DeleteFiles(IEnumerable<int> tickedFileIds)
        {
            var confirmed = await Strings.ConfirmDeleteAlert("the selected files", doubleConfirm: true);
            if (!confirmed) return;
            tickedFileIds.ToList().ForEach(x =>
            {
                _fileRepository.FullDeleteFile(x);
            });
        }
        
        /// <summary>
        /// The stored file is mapped to the service format first, and the name gets an ".xml"
        /// suffix, so "Site A" becomes "Site A.xml".
        /// </summary>
        public async Task ExportFile(int fileId)
        {
            var file = _fileRepository.GetLegacyFile(fileId);
            var wcfFile = _wcfToDatabaseMapper.MapDatabaseFile(file);
            _writeToFileService.SaveText(
                fileName: $"{file.File_Name}.xml",
                fileContent: XMLProcessor.Serialize(wcfFile));
            await _dialogService.ShowAlertAsync(
                "File Exported",
                $"The file '{file.File_Name}.xml' has been created and should be accessible in your phone files.",
                "Okay");
        }

        /// <summary>
        /// Serializes the stored file directly without mapping, under a "Test File " name prefix.
        /// </summary>
        public async Task ExportFileTest(int fileId)
        {
            var file = _fileRepository.GetLegacyFile(fileId);
            _writeToFileService.SaveText(
                fileName: $"Test File {file.File_Name}.xml",
                fileContent: XMLProcessor.Serialize(file));
            await _dialogService.ShowAlertAsync(
                "File Exported",
                $"The file 'Test File {file.File_Name}.xml' has been created and should be accessible in your phone files.",
                "Okay");
        }
    }
}
