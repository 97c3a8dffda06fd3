/*
 * Converts between this app's map types and bounds and the Xamarin.Forms.GoogleMaps equivalents,
 * so offline-map data can be shown on a Google map. Bounds can become a drawable red outline
 * polygon, a Google Maps Bounds, or a MapSpan built from those Bounds.
 */
using CSharpFunctionalExtensions;
using alveTo.OfflineMaps;
using System.Drawing;
using Color = Xamarin.Forms.Color;
using Xamarin.Forms.GoogleMaps;
using Bounds = alveTo.OfflineMaps.Bounds;


namespace alveTo.Mappers
{
    public static class GeoGoogleMapsExtensions
    {
        /// <summary>
        /// Any Google map type other than Street, Satellite or Hybrid falls back to Street rather
        /// than failing.
        /// </summary>
        public static alveTo.OfflineMaps.MapType ToVelterioMapType(this Xamarin.Forms.GoogleMaps.MapType mapType)
        {
            switch (mapType)
            {
                case Xamarin.Forms.GoogleMaps.MapType.Street:
                    return alveTo.OfflineMaps.MapType.Street;
                case Xamarin.Forms.GoogleMaps.MapType.Satellite:
                    return alveTo.OfflineMaps.MapType.Satellite;
                case Xamarin.Forms.GoogleMaps.MapType.Hybrid:
                    return alveTo.OfflineMaps.MapType.Hybrid;
                default:
                    return alveTo.OfflineMaps.MapType.Street;
            }
        }

        /// <summary>
        /// Despite the shared name, this converts the other way; an offline map type outside the
        /// three handled cases throws NotImplementedException instead of falling back.
        /// </summary>
        public static Xamarin.Forms.GoogleMaps.MapType ToVelterioMapType(this alveTo.OfflineMaps.MapType mapType)
        {
            switch (mapType)
            {
                case alveTo.OfflineMaps.MapType.Street:
                    return Xamarin.Forms.GoogleMaps.MapType.Street;
                case alveTo.OfflineMaps.MapType.Satellite:
                    return Xamarin.Forms.GoogleMaps.MapType.Satellite;
                case alveTo.OfflineMaps.MapType.Hybrid:
                    return Xamarin.Forms.GoogleMaps.MapType.Hybrid;
                default:
                    throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Builds the rectangle from the four corners of the bounds, with each Position taking
        /// latitude first (Top or Bottom) and then longitude (Left or Right).
        /// </summary>
        public static Polygon ToPolygon(this Bounds bounds)
        {

            var topLeft = new Position(bounds.Top, bounds.Left);
            var bottomRight = new Position(bounds.Bottom, bounds.Right);
            
            var topRight = new Position(bounds.Top, bounds.Right);
            var bottomLeft = new Position(bounds.Bottom, bounds.Left);

            // Corners are listed top-left, top-right, bottom-right, bottom-left so that
            // consecutive points trace the edge rather than cross it; the transparent fill leaves
            // only a one-pixel red outline drawn at z-index 5.
            var res = new Polygon
            {
                Positions = { topLeft, topRight, bottomRight, bottomLeft },
                StrokeColor = Color.FromRgb(Color.Red.R, Color.Red.G, Color.Red.B),
                StrokeWidth = 1,
                FillColor = Color.Transparent,
                ZIndex = 5,
            };

            return res;
        }

        public static MapSpan ToMapSpan(this Bounds bounds) => MapSpan.FromBounds(bounds.ToGoogleMaps());

        /// <summary>
        /// The Google Maps Bounds gets (Bottom, Left) as its first corner and (Top, Right) as its
        /// second.
        /// </summary>
        public static Xamarin.Forms.GoogleMaps.Bounds ToGoogleMaps(this Bounds bounds)
           => new Xamarin.Forms.GoogleMaps.Bounds(
                new Position(bounds.Bottom, bounds.Left),
                new Position(bounds.Top, bounds.Right));
    }
}
