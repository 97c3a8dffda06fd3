// Stand-in for Microsoft.AppCenter.Crashes.Crashes (App Center, which is not reached from here):
// TrackError appends the error, its properties and its stack trace to crashes.log in
// Xamarin.Essentials.FileSystem.AppDataDirectory and writes a line to standard error.
// GetErrorAttachments is kept as set; as in App Center it belongs to crash reports, which this
// stand-in does not collect, so TrackError does not call it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Xamarin.Essentials;

namespace Microsoft.AppCenter.Crashes
{
    public delegate IEnumerable<ErrorAttachmentLog> GetErrorAttachmentsCallback(ErrorReport report);

    public static class Crashes
    {
        private static readonly object Gate = new object();

        public static GetErrorAttachmentsCallback GetErrorAttachments { get; set; }

        /// <summary>The log file TrackError appends to.</summary>
        public static string LogFilePath => Path.Combine(FileSystem.AppDataDirectory, "crashes.log");

        public static void TrackError(Exception exception, IDictionary<string, string> properties)
        {
            if (exception == null) throw new ArgumentNullException(nameof(exception));

            var entry = new StringBuilder();
            entry.Append('[').Append(DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture)).Append("] ")
                 .Append(exception.GetType().FullName).Append(": ").AppendLine(exception.Message);
            if (properties != null)
                foreach (var property in properties)
                    entry.Append("  ").Append(property.Key).Append(" = ").AppendLine(property.Value);
            entry.AppendLine(exception.ToString()).AppendLine();

            lock (Gate) File.AppendAllText(LogFilePath, entry.ToString());
            Console.Error.WriteLine($"[Crashes] {exception.GetType().Name}: {exception.Message}");
        }
    }
}
