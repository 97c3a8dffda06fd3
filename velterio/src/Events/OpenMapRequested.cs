/*
 * Prism event carrying an answer and its question for opening a map.
 */
using Prism.Events;
using side = sysaVia.Files;
using side_forms = sysaVia.Forms;

namespace velterio.Events
{
    public class OpenMapRequested : PubSubEvent<(side.Answer answer, side_forms.Question qn)>
    {
    }
}
