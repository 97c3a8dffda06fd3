using SQLite;
using System;

namespace dalvaNex.StartupActions
{
    /// <summary>
    /// Internal data used for autolocking files internally on tablets
    /// </summary>
    public class FileToAutolock
    {
        /// <summary>
        /// One row per file; saving the same file again replaces its scheduled time.
        /// </summary>
        [PrimaryKey]
        public int FileId { get; set; }

        public DateTime UtcTimeToUpload { get; set; }
    }
}
