// Stand-in for SharpKml.Dom's styles: Style with its IconStyle (heading, hot spot, icon),
// LineStyle, PolygonStyle (KML's PolyStyle) and BalloonStyle, and StyleMapCollection (KML's
// StyleMap) with its Pairs.
using System;
using System.Collections;
using System.Collections.Generic;
using SharpKml.Base;

namespace SharpKml.Dom
{
    public sealed class Style : KmlObject
    {
        public IconStyle Icon { get; internal set; }

        public LineStyle Line { get; internal set; }

        public PolygonStyle Polygon { get; internal set; }

        public BalloonStyle Balloon { get; internal set; }
    }

    public sealed class IconStyle : Element
    {
        /// <summary>Degrees clockwise from north.</summary>
        public double? Heading { get; internal set; }

        public Hotspot Hotspot { get; internal set; }

        public Icon Icon { get; internal set; }
    }

    /// <summary>KML's hotSpot: the point of the icon placed on the coordinate.</summary>
    public sealed class Hotspot : Element
    {
        public double? X { get; internal set; }

        public double? Y { get; internal set; }
    }

    public sealed class LineStyle : Element
    {
        public Color32? Color { get; internal set; }

        public double? Width { get; internal set; }
    }

    public sealed class PolygonStyle : Element
    {
        public Color32? Color { get; internal set; }

        public bool? Outline { get; internal set; }
    }

    public sealed class BalloonStyle : Element
    {
        public string Text { get; internal set; }
    }

    /// <summary>KML's StyleMap: its Pairs in document order.</summary>
    public sealed class StyleMapCollection : KmlObject, IEnumerable<Pair>
    {
        internal List<Pair> Pairs { get; } = new List<Pair>();

        public IEnumerator<Pair> GetEnumerator() => Pairs.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class Pair : KmlObject
    {
        public Uri StyleUrl { get; internal set; }
    }
}
