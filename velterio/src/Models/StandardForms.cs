namespace velterio.Models
{
    /// <summary>
    /// Forms every account has, sent to the server on exit. Registration is the guest account's
    /// form, filled in from LoginView.
    /// </summary>
    public enum StandardForms
    {
        Registration = 34,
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
