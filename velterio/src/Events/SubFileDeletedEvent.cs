/*
 * Prism event whose payload is just an integer value.
 */
using Prism.Events;
using side = sysaVia.Files;

namespace velterio.Events
{
    public class SubFileDeletedEvent : PubSubEvent<int>
    {
    }
}
