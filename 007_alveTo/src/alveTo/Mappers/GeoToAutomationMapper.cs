using CSharpFunctionalExtensions;
using System.Linq;
using alveTo.Geofencing;

namespace alveTo.Mappers
{
    public class GeoToAutomationMapper
    {

        private const char _latLongSeparator = ','; 
        private const char _cornerSeparator = '\n';
        /// <summary>
        /// Example: 51.5 and -0.12 give "51.5,-0.12". The numbers are written with the current
        /// culture, so a comma decimal mark would clash with the separator.
        /// </summary>
        public string GeoToExpressiveString(Geolocation geolocation)
        {
            return $"{geolocation.Latitude}" +
                $"{_latLongSeparator}" +
                $"{geolocation.Longitude}";
        }

        public string PolygonToExpressiveString(Polygon polygon)
        {
            // Aggregate without a seed throws on a polygon with no corners.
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
