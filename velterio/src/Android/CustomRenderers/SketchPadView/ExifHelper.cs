/*
 * Maps a rotation in degrees plus a mirroring flag to the matching EXIF orientation value from
 * Android.Media.
 */
using Android.Media;

namespace velterio.Android.CustomRenderers.SketchPadView
{
    public static class ExifHelper
    {
        public static Orientation ComputeExifOrientation(int rotationDegrees, bool mirrored)
        {
            // Only exactly 0, 90, 180 and 270 are recognized, so any other value, such as 360 or
            // -90, yields Undefined.
            switch (rotationDegrees)
            {
                case 0 when !mirrored:
                    return Orientation.Normal;
                case 0 when mirrored:
                    return Orientation.FlipHorizontal;
                case 180 when !mirrored:
                    return Orientation.Rotate180;
                // Mirroring combined with a 180 degree rotation equals a vertical flip, so (180,
                // true) gives FlipVertical.
                case 180 when mirrored:
                    return Orientation.FlipVertical;
                case 270 when !mirrored:
                    return Orientation.Rotate270;
                case 270 when mirrored:
                    return Orientation.Transverse;
                case 90 when !mirrored:
                    return Orientation.Rotate90;
                case 90 when mirrored:
                    return Orientation.Transpose;

                default:
                    return Orientation.Undefined;
            }
        }
    }
}
