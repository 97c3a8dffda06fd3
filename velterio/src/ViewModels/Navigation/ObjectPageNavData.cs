using sysaVia.Files;
using sysaVia.Forms;

namespace velterio.ViewModels.Navigation
{
    /// <summary>The sub-file to open on the object page, and the repeatable section it belongs to.</summary>
    public class ObjectPageNavData
    {
        public SubFile SubFile { get; set; }
        public RepeatableSection Section { get; set; }
    }
}
