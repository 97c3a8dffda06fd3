// Stand-in for Android.Graphics.BitmapFactory (Mono.Android): decodes image bytes for real with
// SixLabors.ImageSharp. As on Android, InSampleSize is rounded down to a power of two and the
// image is decoded at 1/InSampleSize of each side; bytes that are not an image give null.
using System;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

namespace Android.Graphics
{
    public static class BitmapFactory
    {
        public class Options
        {
            public int InSampleSize { get; set; }
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));

            Image<Rgba32> image;
            try
            {
                using (var stream = new MemoryStream(data, offset, length, false))
                    image = Image.Load<Rgba32>(stream);
            }
            catch (ImageFormatException)
            {
                return null;
            }

            var sample = PowerOfTwoAtMost(opts?.InSampleSize ?? 1);
            if (sample > 1)
            {
                var width = Math.Max(1, image.Width / sample);
                var height = Math.Max(1, image.Height / sample);
                image.Mutate(x => x.Resize(width, height, KnownResamplers.NearestNeighbor));
            }
            return new Bitmap(image);
        }

        private static int PowerOfTwoAtMost(int value)
        {
            var power = 1;
            while (power * 2 <= value) power *= 2;
            return power;
        }
    }
}
