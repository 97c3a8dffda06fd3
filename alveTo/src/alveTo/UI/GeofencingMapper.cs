/*
 * Converts geofencing polygons to text and back. Formatted corners are joined with newlines, and
 * parsing passes spaces and newlines as separators to Polygon.Create, which returns a Result.
 */
using System.Linq;
using CSharpFunctionalExtensions;
using alveTo.Geofencing;

namespace alveTo.UI
{
    public class GeofencingMapper : IGeofencingMapper
    {
        public string MapPolygon(Polygon polygon) =>
            polygon.Corners
                .Select(x => x.GetFormattedString())
                .Aggregate((corner1, corner2) => $"{corner1}\n{corner2}");

        public Result<Polygon> MapString(string polygon)
        {
            var pointSeparator = new[] {' ', '\n'};
            return Polygon.Create(polygon, pointSeparator);
        }
    }
}
