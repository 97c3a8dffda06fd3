/*
 * Notification payload with a title, a body and string metadata.
 */
using System.Collections.Generic;

namespace miroTro
{
    public struct Notification
    {
        public string Body { get; set; }
        public string Title { get; set; }
        public IDictionary<string,string> MetaData { get; set; }

        /// <summary>
        /// Null Body or Title counts as not default.
        /// </summary>
        public bool IsDefault => Body == string.Empty && Title == string.Empty;
    }
}
