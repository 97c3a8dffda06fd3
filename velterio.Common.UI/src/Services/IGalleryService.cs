/*
 * Opens a readable stream for the image at a file path, asynchronously and cancellable by token.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace velterio.Common.UI.Services
{
    public interface IGalleryService
    {
        Task<Stream> GetImageStreamAsync(string filePath, CancellationToken token);
    }
}
