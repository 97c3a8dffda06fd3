using System.Threading.Tasks;

namespace velterio.Services.Clipboard
{
    /// <summary>
    /// An interface that defines the behavior of the clipboard.
    /// </summary>
    public interface IClipboardService
    {
        /// <summary>
        /// A method that copies the provided string to the user's clipboard.
        /// </summary>
        /// <param name="text">The text to copy to the clippboard</param>
        void CopyToClipboard(string text);

        /// <summary>
        /// A method that gets any saved strings from the user's clipboard.
        /// </summary>
        Task<string> GetFromClipboard();
    }
}
