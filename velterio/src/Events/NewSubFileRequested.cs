/*
 * Prism event carrying a file path and repeatable section for a new sub-file.
 */
using Xamarin.Forms;
using Prism.Events;
using side = sysaVia.Files;
using side_form = sysaVia.Forms;

namespace velterio.Events
{
    public class NewSubFileRequested : PubSubEvent<(side.FilePath filePath, side_form.RepeatableSection rpt_sect)>
    {
    }
}
