// Stand-in for SharpKml.Engine.KmzFile: a KMZ is a zip archive; its KML is the first entry whose
// name ends in ".kml".
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace SharpKml.Engine
{
    public sealed class KmzFile : IDisposable
    {
        private readonly ZipArchive _archive;

        private KmzFile(ZipArchive archive) => _archive = archive;

        /// <summary>Opens the archive; the stream stays the caller's and is left open on Dispose.</summary>
        public static KmzFile Open(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            return new KmzFile(new ZipArchive(stream, ZipArchiveMode.Read, leaveOpen: true));
        }

        /// <summary>The first .kml entry, parsed; null when the archive holds none.</summary>
        public KmlFile GetDefaultKmlFile()
        {
            var entry = _archive.Entries.FirstOrDefault(
                x => x.FullName.EndsWith(".kml", StringComparison.OrdinalIgnoreCase));
            if (entry == null)
            {
                return null;
            }

            using (var entryStream = entry.Open())
            {
                return KmlFile.Load(entryStream);
            }
        }

        public void Dispose() => _archive.Dispose();
    }
}
