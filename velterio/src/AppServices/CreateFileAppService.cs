/*
 * Builds and stores new files. Each call loads a form from the form repository, has
 * CreateFileService make the file from it, saves the result through the file repository and
 * returns it. A new file comes from a form id and author; a duplicate comes from an existing file
 * and its form.
 */
using dalvaNex.Files;
using dalvaNex.Forms;
using sysaVia.FileFormServices;
using File = sysaVia.Files.File;

namespace velterio.AppServices
{
    /// <summary>
    /// Makes a new file from a stored form, or a copy of a stored file, and saves it.
    /// </summary>
    public class CreateFileAppService
    {
        private readonly FormReadRepository _formRepository;
        private readonly FileRepository _fileRepository;
        private readonly CreateFileService _createFileService;

        public CreateFileAppService(
            FormReadRepository formRepository,
            FileRepository fileRepository,
            CreateFileService createFileService)
        {
            _formRepository = formRepository;
            _fileRepository = fileRepository;
            _createFileService = createFileService;
        }

        public File CreateFile(int formId, int authorId)
        {
            var form = _formRepository.GetFormById(formId);
            var file = _createFileService.CreateFile(form, authorId);
            // The file is saved before it is returned, so a failure while saving reaches the
            // caller and no file is handed back.
            _fileRepository.SaveFile(file);
            return file;
        }

        public File DuplicateFile(int fileId)
        {
            var originalFile = _fileRepository.GetFileById(fileId);
            // The form is found through the original's FormId, so the duplicate is built from the
            // same form as the original.
            var form = _formRepository.GetFormById(originalFile.FormId);
            var file = _createFileService.DuplicateFile(form, originalFile);
            _fileRepository.SaveFile(file);
            return file;
        }
    }
}
