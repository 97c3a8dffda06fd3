/*
 * Converts polygons to and from a string, with parsing returning a Result.
 */
using CSharpFunctionalExtensions;

using alveTo.Geofencing;

namespace alveTo.UI
{
    public interface IGeofencingMapper
    {
        Result<Polygon>    MapString( string polygon);
        string             MapPolygon( Polygon polygon);
    }
}
