// Stand-in for Xamarin.Forms.GoogleMaps.Polygon, Polyline and GroundOverlay: what the app draws on
// the map, kept as data for whatever plays the renderer.
using System.Collections.Generic;

namespace Xamarin.Forms.GoogleMaps
{
    public class Polygon
    {
        public IList<Position> Positions { get; } = new List<Position>();

        /// <summary>Each hole is a ring of positions cut out of the polygon.</summary>
        public IList<Position[]> Holes { get; } = new List<Position[]>();

        public Color StrokeColor { get; set; } = Color.Default;

        public float StrokeWidth { get; set; } = 1f;

        public Color FillColor { get; set; } = Color.Default;

        public int ZIndex { get; set; }

        public object Tag { get; set; }
    }

    public class Polyline
    {
        public IList<Position> Positions { get; } = new List<Position>();

        public Color StrokeColor { get; set; } = Color.Default;

        public float StrokeWidth { get; set; } = 1f;

        public object Tag { get; set; }
    }

    public class GroundOverlay
    {
        public Bounds Bounds { get; set; }

        public BitmapDescriptor Icon { get; set; }
    }
}
