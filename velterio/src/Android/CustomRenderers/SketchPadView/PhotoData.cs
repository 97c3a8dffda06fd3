/*
 * Pairs an image stream with an Android media Orientation value.
 */
using Android.Media;
using System.IO;
using System.Runtime.CompilerServices;

namespace velterio.Android.CustomRenderers.SketchPadView
{
    public class PhotoData
    {
        public Stream Stream { get; set; }

        public Orientation Orientation { get; set; }
    }
}
