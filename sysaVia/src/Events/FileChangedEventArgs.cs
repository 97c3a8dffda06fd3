/*
 * Carries a single file change, the addition or removal of one SubFile, to handlers of the
 * FilesChanged event that IFilesChanged implementers expose; both values are set only in the
 * constructor.
 */
namespace sysaVia.Events
{
    using System;
    using Files;

    public enum FileOperation
    {
        Add,
        Remove
    }

    public interface IFilesChanged
    {
        event EventHandler<FileChangedEventArgs> FilesChanged;
    }

    public class FileChangedEventArgs : EventArgs
    {
        public FileChangedEventArgs(FileOperation fileChange, SubFile file)
        {
            FileChange = fileChange;
            ChangedFile = file;
        }

        public FileOperation FileChange { get; private set; }
        public SubFile ChangedFile { get; private set; }
    }
}
