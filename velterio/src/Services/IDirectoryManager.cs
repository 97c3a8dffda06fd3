/*
 * Contract for creating a named external or internal folder when needed, each call returning a
 * string.
 */
namespace velterio.Services
{
    public interface IDirectoryManager
    {
        string CreateExternalDirectoryIfNecessary(string folderName);
        string CreateInternalDirectoryIfNecessary(string folderName);
    }
}
