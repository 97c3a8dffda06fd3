namespace velterio.Models
{
    /// <summary>
    /// Forms every account has, sent to the server on exit. No registration form id shows in
    /// the project, so Registration matches no form.
    /// </summary>
    public enum StandardForms
    {
        Registration = -1,
        Feedback = 33
    }

    /// <summary>
    /// An attachment's Type_Id; the others open as PDF.
    /// </summary>
    public enum FileTypes
    {
        Picture = 1
    }
}
