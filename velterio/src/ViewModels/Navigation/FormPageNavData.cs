namespace velterio.ViewModels.Navigation
{
    /// <summary>The file to open on the form page, and its form.</summary>
    public class FormPageNavData
    {
        public int FormId { get; set; }
        public int FileId { get; set; }
    }
}
