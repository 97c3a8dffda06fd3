using CSharpFunctionalExtensions;
using System.Collections.Generic;
using System.Linq;

namespace alveTo.Geofencing
{
    /// <summary>
    /// A closed area given by its corners, in order.
    /// </summary>
    public class Polygon
    {
        Polygon(List<Geolocation> corners)
        {
            Corners = corners;
        }

        public IReadOnlyList<Geolocation> Corners { get; }

        /// <summary>
        /// Reads corners "lat,lon" split by the separators; at least three are needed.
        /// </summary>
        public static Result<Polygon> Create(string polygon, params char[] cornerSeparators)
        {
            var corners = (polygon ?? "")
                .Split(cornerSeparators, System.StringSplitOptions.RemoveEmptyEntries)
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .Select(x => Geolocation.GetPositionFromString(x.Trim()))
                .ToList();

            var failure = corners.FirstOrDefault(x => x.IsFailure);
            if (failure.IsFailure)
            {
                return Result.Failure<Polygon>(failure.Error);
            }
            if (corners.Count < 3)
            {
                return Result.Failure<Polygon>("A polygon needs at least three corners");
            }
            return Result.Success(new Polygon(corners.Select(x => x.Value).ToList()));
        }
    }
}
