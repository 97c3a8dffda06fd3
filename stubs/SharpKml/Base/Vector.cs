// Stand-in for SharpKml.Base.Vector: one KML coordinate. KML writes "longitude,latitude[,altitude]";
// here the parts are named.
namespace SharpKml.Base
{
    public sealed class Vector
    {
        internal Vector(double latitude, double longitude, double? altitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Altitude = altitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        /// <summary>Metres, or null when the coordinate has none.</summary>
        public double? Altitude { get; }
    }
}
