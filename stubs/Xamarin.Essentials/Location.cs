// Stand-in for Xamarin.Essentials.Location: a position with its accuracy, and the great-circle
// (haversine) distance between two positions on a sphere of the Earth's mean radius.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Carries only latitude, longitude and accuracy, while Xamarin.Essentials' Location also has
    /// Altitude, Timestamp, Speed and Course, and its constructor sets Timestamp.
    /// </summary>
    public enum DistanceUnits
    {
        Kilometers,
        Miles,
    }

    public class Location
    {
        private const double EarthRadiusKm = 6371.0;
        private const double KmPerMile = 1.609344;

        public Location()
        {
        }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        /// <summary>Horizontal accuracy in metres, or null when unknown.</summary>
        public double? Accuracy { get; set; }

        public static double CalculateDistance(Location locationStart, Location locationEnd, DistanceUnits units)
        {
            if (locationStart == null) throw new ArgumentNullException(nameof(locationStart));
            if (locationEnd == null) throw new ArgumentNullException(nameof(locationEnd));

            var lat1 = ToRadians(locationStart.Latitude);
            var lat2 = ToRadians(locationEnd.Latitude);
            var dLat = lat2 - lat1;
            var dLon = ToRadians(locationEnd.Longitude - locationStart.Longitude);

            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                    Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            var km = 2 * EarthRadiusKm * Math.Asin(Math.Min(1.0, Math.Sqrt(a)));

            return units == DistanceUnits.Miles ? km / KmPerMile : km;
        }

        private static double ToRadians(double degrees) => degrees * Math.PI / 180.0;
    }
}
