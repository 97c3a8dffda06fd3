/*
 * Holds a picked image file and a flag marking it as coming from the gallery.
 */
using Xamarin.Essentials;

namespace velterio.Common.UI.Controls.SketchPad
{
    public class ImageSource
    {
        public FileResult Image { get; set; }

        public bool IsFromGallery { get; set; }
    }
}
