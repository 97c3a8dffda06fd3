// Stand-in for Xamarin.Essentials.FileResult: a file on this machine that a picker returned.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class FileResult
    {
        public FileResult(string fullPath)
        {
            if (string.IsNullOrEmpty(fullPath)) throw new ArgumentException("A path is required.", nameof(fullPath));
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
        }

        public string FullPath { get; }

        public string FileName { get; }

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));

        /// <summary>The file at the path that a chooser answered, or null (cancelled) for no path or no such file.</summary>
        internal static async Task<FileResult> FromChooser(Func<Task<string>> chooser, string what)
        {
            if (chooser == null)
            {
                Console.WriteLine($"[{what}] no chooser is set: cancelled");
                return null;
            }
            var path = await chooser().ConfigureAwait(false);
            if (string.IsNullOrEmpty(path)) return null;
            if (!File.Exists(path))
            {
                Console.WriteLine($"[{what}] no file at '{path}': cancelled");
                return null;
            }
            return new FileResult(Path.GetFullPath(path));
        }
    }
}
