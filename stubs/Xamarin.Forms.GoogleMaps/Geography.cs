// Stand-in for Xamarin.Forms.GoogleMaps' value types Position, Bounds, Distance and MapSpan: the
// members the app calls, with the spherical-earth sums done for real.
using System;

namespace Xamarin.Forms.GoogleMaps
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        /// <summary>A longitude brought into [-180, 180).</summary>
        internal static double WrapLongitude(double longitude)
        {
            var wrapped = (longitude + 180) % 360;
            if (wrapped < 0)
            {
                wrapped += 360;
            }

            return wrapped - 180;
        }

        /// <summary>Degrees travelled eastward from one longitude to another, in [0, 360).</summary>
        internal static double EastwardDegrees(double fromLongitude, double toLongitude)
        {
            var degrees = (toLongitude - fromLongitude) % 360;
            return degrees < 0 ? degrees + 360 : degrees;
        }
    }

    /// <summary>
    /// A latitude-longitude box from its south-west to its north-east corner. When the west
    /// longitude is greater than the east one, the box crosses the 180° meridian.
    /// </summary>
    public sealed class Bounds
    {
        public Bounds(Position southWest, Position northEast)
        {
            SouthWest = southWest;
            NorthEast = northEast;
        }

        public Position SouthWest { get; }

        public Position NorthEast { get; }

        /// <summary>Degrees of longitude from west eastward to east; -180 to 180 is the whole 360.</summary>
        internal double LongitudeDegrees
        {
            get
            {
                var degrees = Position.EastwardDegrees(SouthWest.Longitude, NorthEast.Longitude);
                return degrees == 0 && SouthWest.Longitude != NorthEast.Longitude ? 360 : degrees;
            }
        }

        /// <summary>
        /// The smallest box holding both: latitudes are joined, and of the two ways round the
        /// globe that hold both longitude ranges, the narrower is taken.
        /// </summary>
        public Bounds Including(Bounds other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            var south = Math.Min(SouthWest.Latitude, other.SouthWest.Latitude);
            var north = Math.Max(NorthEast.Latitude, other.NorthEast.Latitude);

            var west1 = SouthWest.Longitude;
            var width1 = Math.Max(LongitudeDegrees,
                Position.EastwardDegrees(west1, other.SouthWest.Longitude) + other.LongitudeDegrees);
            var west2 = other.SouthWest.Longitude;
            var width2 = Math.Max(other.LongitudeDegrees,
                Position.EastwardDegrees(west2, SouthWest.Longitude) + LongitudeDegrees);

            var (west, width) = width1 <= width2 ? (west1, width1) : (west2, width2);
            double east;
            if (width >= 360)
            {
                // The whole way round, written as -180 to 180.
                west = -180;
                east = 180;
            }
            else
            {
                east = Position.WrapLongitude(west + width);
            }

            return new Bounds(new Position(south, west), new Position(north, east));
        }
    }

    public struct Distance
    {
        private Distance(double meters) => Meters = meters;

        public double Meters { get; }

        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000);
    }

    /// <summary>A region of the map: a centre and the degrees of latitude and longitude it spans.</summary>
    public sealed class MapSpan
    {
        // Mean radius of the earth, in metres.
        private const double EarthRadiusMeters = 6371008.8;
        private const double MetersPerDegreeLatitude = EarthRadiusMeters * Math.PI / 180;

        internal MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = Math.Min(Math.Abs(latitudeDegrees), 180);
            LongitudeDegrees = Math.Min(Math.Abs(longitudeDegrees), 360);
        }

        public Position Center { get; }

        public double LatitudeDegrees { get; }

        public double LongitudeDegrees { get; }

        /// <summary>The radius north and south of the centre: FromCenterAndRadius's radius.</summary>
        public Distance Radius => Distance.FromKilometers(LatitudeDegrees / 2 * MetersPerDegreeLatitude / 1000);

        /// <summary>
        /// The box around the circle of that radius: the radius north and south in degrees of
        /// latitude, and east and west in degrees of longitude at the centre's latitude.
        /// </summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            var latitudeDegrees = 2 * radius.Meters / MetersPerDegreeLatitude;
            var cosine = Math.Cos(center.Latitude * Math.PI / 180);
            var longitudeDegrees = cosine > 1e-12 ? latitudeDegrees / cosine : 360;
            return new MapSpan(center, latitudeDegrees, longitudeDegrees);
        }

        public static MapSpan FromBounds(Bounds bounds)
        {
            if (bounds == null)
            {
                throw new ArgumentNullException(nameof(bounds));
            }

            var south = bounds.SouthWest.Latitude;
            var north = bounds.NorthEast.Latitude;
            var longitudeDegrees = bounds.LongitudeDegrees;

            var center = new Position(
                (south + north) / 2,
                Position.WrapLongitude(bounds.SouthWest.Longitude + longitudeDegrees / 2));
            return new MapSpan(center, north - south, longitudeDegrees);
        }
    }
}
