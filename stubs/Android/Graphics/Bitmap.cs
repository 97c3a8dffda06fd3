// Stand-in for Android.Graphics.Bitmap (Mono.Android): an image held by SixLabors.ImageSharp,
// scaled (nearest neighbour, or bilinear when filter is true) and encoded as PNG for real.
using System;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

namespace Android.Graphics
{
    public class Bitmap
    {
        public enum CompressFormat
        {
            Png,
        }

        private readonly Image<Rgba32> _image;

        internal Bitmap(Image<Rgba32> image)
        {
            _image = image;
        }

        public int Width => _image.Width;

        public int Height => _image.Height;

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            if (src == null) throw new ArgumentNullException(nameof(src));
            if (dstWidth <= 0 || dstHeight <= 0)
                throw new ArgumentException("width and height must be > 0");

            var sampler = filter ? KnownResamplers.Triangle : KnownResamplers.NearestNeighbor;
            return new Bitmap(src._image.Clone(x => x.Resize(dstWidth, dstHeight, sampler)));
        }

        /// <summary>Writes the image to <paramref name="stream"/>. PNG is lossless, so <paramref name="quality"/> is not used.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            if (quality < 0 || quality > 100) throw new ArgumentException("quality must be 0..100");
            _image.Save(stream, new PngEncoder());
            return true;
        }
    }
}
