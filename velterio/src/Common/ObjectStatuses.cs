namespace velterio.Common
{
    /// <summary>
    /// Status_Id of files, sections and answers as the server keeps them.
    /// </summary>
    public enum ObjectStatuses
    {
        Enabled = 1,
        Locked = 2
    }
}
