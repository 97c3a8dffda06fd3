/*
 * An immutable bundle of photo form settings and image bytes handed to the photo page, carrying a
 * TaskCompletionSource whose Task can be completed with a SketchInfo result.
 */
using velterio.Common.Models;
using System;
using System.Threading.Tasks;

namespace velterio
{
    public class PhotoFormNavigationData
    {
        private readonly TaskCompletionSource<SketchInfo> _tcs;

        public PhotoFormNavigationData(string type, 
            TaskCompletionSource<SketchInfo> tcs, 
            bool imageNotInDatabase,
            bool imageStoredInDeviceGallery,
            int maxImageLength,
            string fileName,
            byte[] image,
            string geo)
        {
            _tcs = tcs;
            Type = type;
            ImageNotInDatabase = imageNotInDatabase;
            ImageStoredInDeviceGallery = imageStoredInDeviceGallery;
            MaxImageLength = maxImageLength;
            FileName = fileName;
            // The array reference is stored as given, so later changes by the caller show through.
            Image = image;
            Geo = geo;
        }

        public string Type { get; }
        public string MessageKey { get; }
        public bool ImageNotInDatabase { get; }
        public bool ImageStoredInDeviceGallery { get; }
        public int MaxImageLength { get; }
        public string FileName { get; }
        public byte[] Image { get; }
        public string Geo { get; }
        /// <summary>
        /// Returns the same source handed to the constructor, so completing it resolves the
        /// caller's awaited Task.
        /// </summary>
        public TaskCompletionSource<SketchInfo> TaskCompletionSource { get => _tcs; }
    }
}
