// Stand-in for Microsoft.Azure.NotificationHubs.RegistrationDescription: a device's registration
// with the hub and the tags it listens to.
using System.Collections.Generic;

namespace Microsoft.Azure.NotificationHubs
{
    public abstract class RegistrationDescription
    {
        public string RegistrationId { get; set; }

        public ISet<string> Tags { get; set; }

        /// <summary>A copy with its own tag set, so the hub's copy and the caller's stay apart.</summary>
        internal RegistrationDescription Copy()
        {
            var copy = (RegistrationDescription)MemberwiseClone();
            copy.Tags = Tags == null ? null : new HashSet<string>(Tags);
            return copy;
        }
    }
}
