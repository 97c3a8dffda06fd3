namespace velterio
{
    /// <summary>
    /// The states of a CheckButton, as its _status holds them.
    /// </summary>
    public enum CheckButtonStatus
    {
        Unknown = 0,
        Yes = 1,
        No = 2
    }
}
