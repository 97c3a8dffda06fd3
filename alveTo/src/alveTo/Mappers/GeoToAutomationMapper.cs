/*
 * Turns geolocations and polygons into plain text and parses that text back, using one shared
 * comma between latitude and longitude and one newline between polygon corners. Parsing hands the
 * same separators to Geolocation and Polygon, so text written here can be read back by the same
 * mapper.
 */
using CSharpFunctionalExtensions;
using System;
using System.Linq;
using alveTo.Geofencing;

namespace alveTo.Mappers
{
    public class GeoToAutomationMapper
    {

        private const char _latLongSeparator = ','; 
        private const char _cornerSeparator = '\n';
        /// <summary>
        /// Example: 51.5 and -0.12 give "51.5,-0.12". The numbers are written with the invariant
        /// culture, so the decimal mark is always a period.
        /// </summary>
        public string GeoToExpressiveString(Geolocation geolocation)
        {
            return FormattableString.Invariant($"{geolocation.Latitude}") +
                $"{_latLongSeparator}" +
                FormattableString.Invariant($"{geolocation.Longitude}");
        }

        /// <summary>
        /// Example: corners (51.5,-0.12) and (52,0.1) give "51.5,-0.12\n52,0.1"; with no seed,
        /// Aggregate throws on a polygon that has no corners.
        /// </summary>
        public string PolygonToExpressiveString(Polygon polygon)
        {
            return polygon
                .Corners
                .Select(x => GeoToExpressiveString(x))
                .Aggregate((a, b) => $"{a}{_cornerSeparator}{b}");
        }

        public Result<Geolocation> ExpressiveStringToGeolocation(string position)
        {
            return Geolocation.GetPositionFromString(position, _latLongSeparator);
        }

        public Result<Polygon> ExpressiveStringToPolygon(string polygon)
        {
            return Polygon.Create(polygon, new char[] { _cornerSeparator });
        }
    }
}
