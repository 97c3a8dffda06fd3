/*
 * Prism event publishing the sub-file whose deletion is requested.
 */
using Prism.Events;
using side = sysaVia.Files;

namespace velterio.Events
{
    class DeleteSubFileRequested : PubSubEvent<side.SubFile>
    {
    }
}
