// Stand-in for Xamarin.Forms.GoogleMaps.BitmapDescriptor and BitmapDescriptorFactory: says where
// a marker or overlay image comes from, an image bundled with the app or a stream of image bytes.
using System;
using System.IO;

namespace Xamarin.Forms.GoogleMaps
{
    public sealed class BitmapDescriptor
    {
        internal BitmapDescriptor(string bundleName, Stream stream)
        {
            BundleName = bundleName;
            Stream = stream;
        }

        /// <summary>The bundled image's file name, or null for a stream.</summary>
        public string BundleName { get; }

        /// <summary>The image bytes, or null for a bundled image.</summary>
        public Stream Stream { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromBundle(string bundleName)
        {
            if (string.IsNullOrEmpty(bundleName))
            {
                throw new ArgumentException("A bundled image needs a name.", nameof(bundleName));
            }

            return new BitmapDescriptor(bundleName, null);
        }

        public static BitmapDescriptor FromStream(Stream stream)
            => new BitmapDescriptor(null, stream ?? throw new ArgumentNullException(nameof(stream)));
    }
}
