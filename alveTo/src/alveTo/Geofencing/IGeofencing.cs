/*
 * Geofence checks with distances in metres: whether a position is inside a polygon, and its
 * distance to a polygon, a point or a line.
 */
namespace alveTo.Geofencing
{
    public interface IGeofencing
    {
        bool IsInsidePolygon(Polygon polygon, Geolocation position);

        double DistanceBetween(Polygon polygon, Geolocation position);

        double DistanceBetween(Geolocation position1, Geolocation position2);

        double DistanceBetween(Geolocation position, Geolocation lineStart, Geolocation lineEnd);
    }
}
