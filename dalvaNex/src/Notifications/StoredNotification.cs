using System;

namespace dalvaNex.Notifications
{
    /// <summary>
    /// Data sent as notifications which needs to be stored and occasionally shown
    /// </summary>
    public class StoredNotification
    {
        /// <summary>
        /// No property is a primary key, so every save adds a new row.
        /// </summary>
        public string Title { get; set; }

        public string Message { get; set; }

        public int FromId { get; set; }

        public int AccountId { get; set; }

        public DateTime TimeSent { get; set; }

        public DateTime TimeReceived { get; set; }

        public bool Seen { get; set; }
    }
}
