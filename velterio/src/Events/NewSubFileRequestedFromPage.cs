/*
 * Prism event whose payload pairs a file path with a repeatable section.
 */
using Prism.Events;
using side = sysaVia.Files;
using side_forms = sysaVia.Forms;

namespace velterio.Events
{
    public class NewSubFileRequestedFromPage : PubSubEvent<(side.FilePath path, side_forms.RepeatableSection rpt_sect)>
    {
    }
}
