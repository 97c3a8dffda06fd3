using System.IO;

namespace velterio.Services.Database
{
    /// <summary>
    /// Writes exported text into the VelteRio_Files folder that the user can reach on the phone.
    /// </summary>
    public class WriteToFileService
    {
        public const string FolderName = "VelteRio_Files";

        private readonly IDirectoryManager _directoryManager;

        public WriteToFileService(IDirectoryManager directoryManager)
        {
            _directoryManager = directoryManager;
        }

        public void SaveText(string fileName, string fileContent)
        {
            var folder = _directoryManager.CreateExternalDirectoryIfNecessary(FolderName);
            System.IO.File.WriteAllText(Path.Combine(folder, fileName), fileContent);
        }
    }
}
