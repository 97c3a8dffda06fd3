// Stand-in for SharpKml.Dom's geometries: Point, LineString, LinearRing, Polygon with its outer
// and inner boundaries, and MultipleGeometry (KML's MultiGeometry).
using System.Collections.Generic;
using SharpKml.Base;

namespace SharpKml.Dom
{
    public abstract class Geometry : KmlObject
    {
    }

    public sealed class Point : Geometry
    {
        public Vector Coordinate { get; internal set; }
    }

    public sealed class LineString : Geometry
    {
        public IReadOnlyList<Vector> Coordinates { get; internal set; }
    }

    public sealed class LinearRing : Geometry
    {
        public IReadOnlyList<Vector> Coordinates { get; internal set; }
    }

    public sealed class Polygon : Geometry
    {
        internal List<InnerBoundary> InnerBoundaryList { get; } = new List<InnerBoundary>();

        public OuterBoundary OuterBoundary { get; internal set; }

        /// <summary>The holes, one per innerBoundaryIs element.</summary>
        public IEnumerable<InnerBoundary> InnerBoundary => InnerBoundaryList;
    }

    /// <summary>KML's outerBoundaryIs.</summary>
    public sealed class OuterBoundary : Element
    {
        public LinearRing LinearRing { get; internal set; }
    }

    /// <summary>KML's innerBoundaryIs.</summary>
    public sealed class InnerBoundary : Element
    {
        public LinearRing LinearRing { get; internal set; }
    }

    /// <summary>KML's MultiGeometry: several geometries drawn as one.</summary>
    public sealed class MultipleGeometry : Geometry
    {
        internal List<Geometry> GeometryList { get; } = new List<Geometry>();

        public IEnumerable<Geometry> Geometry => GeometryList;
    }
}
