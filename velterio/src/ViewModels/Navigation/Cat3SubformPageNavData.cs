using sysaVia.Files;
using sysaVia.Forms;

namespace velterio.ViewModels.Navigation
{
    /// <summary>The repeatable section to list on its own page, and the file holding its sub-files.</summary>
    public class Cat3SubformPageNavData
    {
        public RepeatableSection Section { get; set; }
        public FileBase File { get; set; }
    }
}
