// Stand-in for Xamarin.Essentials.FileSystem: the app's data and cache folders on this machine,
// under $VELTERIO_DATA_DIR when it is set, else under the user's local application data folder.
// The variable is read on each use, and a folder is created when first asked for.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public const string DataDirVariable = "VELTERIO_DATA_DIR";

        public static string AppDataDirectory => Folder("files");

        public static string CacheDirectory => Folder("cache");

        private static string Folder(string name)
        {
            var path = Path.Combine(Root(), name);
            Directory.CreateDirectory(path);
            return path;
        }

        private static string Root()
        {
            var root = Environment.GetEnvironmentVariable(DataDirVariable);
            if (!string.IsNullOrEmpty(root)) return Path.GetFullPath(root);

            var local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            if (string.IsNullOrEmpty(local)) local = Path.GetTempPath();
            return Path.Combine(local, "velterio");
        }
    }
}
