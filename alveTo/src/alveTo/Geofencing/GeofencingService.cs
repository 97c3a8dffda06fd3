/*
 * IsInsidePolygon casts a ray across the raw latitude and longitude. The distance-to-line methods
 * project the points onto a plane in metres, with the queried position at (0,0), and return the
 * length to the nearest point. The distance between two positions alone uses haversine on the
 * sphere.
 */
using System;
using System.Linq;

namespace alveTo.Geofencing
{
    /// <summary>
    /// Geofence tests and distances in metres. Points are compared on a flat projection around the
    /// position asked about, which holds for the short distances of a site.
    /// </summary>
    public class GeofencingService : IGeofencing
    {
        /// <summary>
        /// This is the mean Earth radius in metres; every distance here scales with it.
        /// </summary>
        const double EarthRadius = 6371000;

        public bool IsInsidePolygon(Polygon polygon, Geolocation position)
        {
            var corners = polygon.Corners;
            var inside = false;
            // j trails i by one, so each pass takes the edge from corners[j] to corners[i]. The
            // first pass takes the closing edge, from the last corner to the first.
            for (int i = 0, j = corners.Count - 1; i < corners.Count; j = i++)
            {
                var a = corners[i];
                var b = corners[j];
                // An edge counts only when it straddles the position's latitude, which also keeps
                // the division from being by zero. The position is then compared with the edge's
                // longitude at that latitude. An odd number of crossings means the position is
                // inside.
                if ((a.Latitude > position.Latitude) != (b.Latitude > position.Latitude)
                    && position.Longitude < (b.Longitude - a.Longitude) * (position.Latitude - a.Latitude) / (b.Latitude - a.Latitude) + a.Longitude)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        /// <summary>
        /// 0 inside the polygon, else the distance to its nearest edge.
        /// </summary>
        public double DistanceBetween(Polygon polygon, Geolocation position)
        {
            if (IsInsidePolygon(polygon, position))
            {
                return 0;
            }
            var corners = polygon.Corners;
            // (i + 1) % Count closes the ring: with four corners, corner 3 pairs with corner 0.
            // Each edge is measured as a segment, clamped at its ends.
            return corners.Select((corner, i) => DistanceToLine(position, corner, corners[(i + 1) % corners.Count], true)).Min();
        }

        /// <summary>
        /// Great-circle (haversine) distance.
        /// </summary>
        public double DistanceBetween(Geolocation position1, Geolocation position2)
        {
            var dLat = ToRadians(position2.Latitude - position1.Latitude);
            var dLon = ToRadians(position2.Longitude - position1.Longitude);
            var h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(ToRadians(position1.Latitude)) * Math.Cos(ToRadians(position2.Latitude)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            // Min(1, …) keeps rounding from giving Asin an argument above 1.
            return 2 * EarthRadius * Math.Asin(Math.Min(1, Math.Sqrt(h)));
        }

        /// <summary>
        /// Distance from the position to the line through the start and end.
        /// </summary>
        public double DistanceBetween(Geolocation position, Geolocation lineStart, Geolocation lineEnd)
        {
            // The line runs on past both ends, so this distance can be shorter than the distance
            // to the segment.
            return DistanceToLine(position, lineStart, lineEnd, false);
        }

        double DistanceToLine(Geolocation position, Geolocation start, Geolocation end, bool segmentOnly)
        {
            // After the projection the position is the origin, so each distance below is the
            // length of a vector from (0,0).
            var (ax, ay) = Project(start, position);
            var (bx, by) = Project(end, position);
            double dx = bx - ax, dy = by - ay;
            var lengthSquared = dx * dx + dy * dy;
            // When start and end are the same point, the distance is to that one point.
            if (lengthSquared == 0)
            {
                return Math.Sqrt(ax * ax + ay * ay);
            }
            // t is how far along start→end the perpendicular from the origin lands. Example: from
            // (-10,5) to (10,5), t = 200/400 = 0.5, which gives the foot (0,5), 5 m away.
            var t = -(ax * dx + ay * dy) / lengthSquared;
            if (segmentOnly)
            {
                // Clamping t to 0..1 keeps the nearest point on the segment; it lands on an end
                // when the foot falls outside.
                t = Math.Max(0, Math.Min(1, t));
            }
            double px = ax + t * dx, py = ay + t * dy;
            return Math.Sqrt(px * px + py * py);
        }

        static (double x, double y) Project(Geolocation point, Geolocation origin)
        {
            // Degrees of longitude are shrunk by the cosine of the origin's latitude. East is +x
            // and north is +y.
            var x = ToRadians(point.Longitude - origin.Longitude) * Math.Cos(ToRadians(origin.Latitude)) * EarthRadius;
            var y = ToRadians(point.Latitude - origin.Latitude) * EarthRadius;
            return (x, y);
        }

        static double ToRadians(double degrees) => degrees * Math.PI / 180;
    }
}
