// Stand-in for Xamarin.Essentials.MediaPicker: picking a photo asks the ChoosePhoto hook (set by
// the host for its user, or by a test) for the path of a file on this machine. Capture itself is
// played by the host's camera stand-in (SketchPadView's hooks), so capture is supported.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class MediaPickerOptions
    {
    }

    public static class MediaPicker
    {
        /// <summary>Answers the path of the photo picked, or null for a cancelled pick.</summary>
        public static Func<Task<string>> ChoosePhoto { get; set; }

        public static bool IsCaptureSupported => true;

        public static Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null) =>
            FileResult.FromChooser(ChoosePhoto, "MediaPicker");
    }
}
