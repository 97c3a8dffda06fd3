// Stand-in for SharpKml.Engine.KmlFile: loads a KML document from a stream into the Dom.
using System;
using System.IO;
using System.Xml.Linq;
using SharpKml.Dom;

namespace SharpKml.Engine
{
    public sealed class KmlFile
    {
        private KmlFile(Element root) => Root = root;

        /// <summary>
        /// The parsed root: a Kml for a kml document, or the element itself when a file starts at
        /// a Document, Placemark or other KML element.
        /// </summary>
        public Element Root { get; }

        /// <summary>Reads the whole stream as XML; throws for text that is not XML or not KML.</summary>
        public static KmlFile Load(Stream input)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            var document = XDocument.Load(input);
            var root = KmlReader.ReadRoot(document.Root)
                ?? throw new InvalidDataException($"<{document.Root?.Name.LocalName}> is not a KML element.");
            return new KmlFile(root);
        }
    }
}
