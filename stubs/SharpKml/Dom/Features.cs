// Stand-in for SharpKml.Dom's root and features: Kml, Feature, Container, Document, Folder,
// Placemark, GroundOverlay with LatLonBox, Icon, Description and Snippet, as the app reads them.
using System;
using System.Collections.Generic;

namespace SharpKml.Dom
{
    /// <summary>The kml root element; it holds at most one feature.</summary>
    public sealed class Kml : Element
    {
        public Feature Feature { get; internal set; }
    }

    public abstract class Feature : KmlObject
    {
        public string Name { get; internal set; }

        public Description Description { get; internal set; }

        public Snippet Snippet { get; internal set; }

        /// <summary>The styleUrl as written, e.g. "#lineStyle" (relative) or a full address.</summary>
        public Uri StyleUrl { get; internal set; }
    }

    /// <summary>A feature that holds other features, in document order.</summary>
    public abstract class Container : Feature
    {
        internal List<Feature> FeatureList { get; } = new List<Feature>();

        public IEnumerable<Feature> Features => FeatureList;
    }

    public sealed class Document : Container
    {
    }

    public sealed class Folder : Container
    {
    }

    public sealed class Placemark : Feature
    {
        public Geometry Geometry { get; internal set; }
    }

    public sealed class GroundOverlay : Feature
    {
        public Icon Icon { get; internal set; }

        /// <summary>The LatLonBox element.</summary>
        public LatLonBox Bounds { get; internal set; }
    }

    /// <summary>Edges in degrees; each is null when the file leaves it out or it is not a number.</summary>
    public sealed class LatLonBox : Element
    {
        public double? North { get; internal set; }

        public double? South { get; internal set; }

        public double? East { get; internal set; }

        public double? West { get; internal set; }
    }

    /// <summary>An image link (the Icon element of a GroundOverlay or IconStyle).</summary>
    public sealed class Icon : Element
    {
        public Uri Href { get; internal set; }
    }

    public sealed class Description : Element
    {
        public string Text { get; internal set; }
    }

    public sealed class Snippet : Element
    {
        public string Text { get; internal set; }
    }
}
