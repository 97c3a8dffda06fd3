/*
 * Prism event carrying a sub-file plus its repeatable section for duplication.
 */
using Prism.Events;
using side = sysaVia.Files;
using side_forms = sysaVia.Forms;

namespace velterio.Events
{
    class DuplicateSubfileRequested : PubSubEvent<(side.SubFile subfile, side_forms.RepeatableSection rpt_sect)>
    {
    }
}
