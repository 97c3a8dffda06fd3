namespace sysaVia.Files
{
    /// <summary>
    /// Something an answer can be updated with: data, visibility, emptiness or a filter.
    /// </summary>
    public interface IAnswerInput
    {
    }

    /// <summary>
    /// Something a data section or a container can be updated with.
    /// </summary>
    public interface ISectionInput
    {
    }
}
