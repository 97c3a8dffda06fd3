using SQLite;
using System.Collections.Generic;

namespace dalvaNex.OnlineFiles
{
    /// <summary>
    /// Stores the unique ids for files on the server, to make sure that the client does not upload a file if it has been existing on the server before
    /// </summary>
    public class FileIdMap
    {
        /// <summary>
        /// Keyed by the device-side id, so each client file maps to at most one server id.
        /// </summary>
        [PrimaryKey]
        public int ClientId { get; set; }

        public int ServerId { get; set; }

        /// <summary>
        /// Not a column; filled by the read repository from DataSectionIdMap rows whose
        /// FileClientId matches.
        /// </summary>
        [Ignore]
        public IEnumerable<DataSectionIdMap> SectionIdBags { get; set; }
    }

    public class DataSectionIdMap
    {
        [PrimaryKey]
        public int ClientId { get; set; }

        public int ServerId { get; set; }

        /// <summary>
        /// Parent FileIdMap.ClientId; 0 when the parent file could not be found.
        /// </summary>
        public int FileClientId { get; set; }

        [Ignore]
        public IEnumerable<AnswerIdMap> AnswerIdBags { get; set; }
    }

    public class AnswerIdMap
    {
        [PrimaryKey]
        public int ClientId { get; set; }

        public int ServerId { get; set; }

        public int SectionClientId { get; set; }
    }

    /// <summary>
    /// Stores the times that items are synced
    /// </summary>
    public class AnswerImageSyncTime
    {
        /// <summary>
        /// One sync time per answer; a later save overwrites it.
        /// </summary>
        [PrimaryKey]
        public int AnswerClientId { get; set; }

        public System.DateTime SyncTime { get; set; }
    }
}
