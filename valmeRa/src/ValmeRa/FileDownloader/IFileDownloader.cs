using System.Threading.Tasks;

namespace valmeRa.FileDownloader
{
    /// <summary>
    /// Finds and downloads the result files of a form.
    /// </summary>
    public interface IFileDownloader
    {
        /// <summary>
        ///     Gets the file ids from server.
        /// </summary>
        Task<int[]> GetFileIds(int accountId, int formId);

        /// <summary>
        ///     Downloads the files for the given ids.
        /// </summary>
        Task<bool> DownloadFiles(int accountId, int[] fileIds);
    }
}
