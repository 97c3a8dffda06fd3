/*
 * Prism event publishing the answer path whose UI should refresh.
 */
using Prism.Events;
using side = sysaVia.Files;

namespace velterio.Events
{
    public class ShouldRefreshAnswerUIEvent : PubSubEvent<side.AnswerPath>
    {
    }
}
