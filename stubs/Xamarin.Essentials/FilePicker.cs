// Stand-in for Xamarin.Essentials.FilePicker: picking asks the ChooseFile hook (set by the host
// for its user, or by a test) for the path of a file on this machine.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class FilePicker
    {
        /// <summary>Answers the path of the file picked, or null for a cancelled pick.</summary>
        public static Func<Task<string>> ChooseFile { get; set; }

        public static Task<FileResult> PickAsync() => FileResult.FromChooser(ChooseFile, "FilePicker");
    }
}
