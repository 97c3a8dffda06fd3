/*
 * Formats device and map positions as text and parses such text back into a Google Maps Position.
 * Output uses five decimal places, and accuracy is added where the device reports it.
 */
using CSharpFunctionalExtensions;
using System;
using System.Globalization;
using System.Linq.Expressions;
using Xamarin.Essentials;
using Position = Xamarin.Forms.GoogleMaps.Position;

namespace velterio.Services.Location
{
    public static class PositionExtensions
    {

        public static string ToStringWithAccuracy(this Xamarin.Essentials.Location pos)
        {
            // The interpolation uses the current culture, so separators follow device settings.
            // Example: 51.5, -0.12 with accuracy 4 gives "51.50000, -0.12000 ± 4.0m", and a null
            // accuracy shows "unknown".
            return $"{pos.Latitude:N5}, {pos.Longitude:N5} ± {((pos.Accuracy != null) ? $"{pos.Accuracy.Value:N1}m" : "unknown")}";
        }

        public static string ToStringCompanyFormat(this Position pos)
        {
            // Unlike the accuracy form, this uses the invariant culture, so the decimal mark is
            // always a period.
            return FormattableString.Invariant($"{pos.Latitude:N5}, {pos.Longitude:N5}");
        }

        public static Result<Position> ToGoogleMapsPosition(this string position)
        {
            if (String.IsNullOrWhiteSpace(position))
                return Result.Failure<Position>("Position string should not be empty");
            // Splitting on both comma and ± lets "lat, lon" give two parts and "lat, lon ± 4.0m"
            // give three; in the three-part case the accuracy part is never parsed.
            var split = position.Split(',', '±');
            // Any other number of parts fails, including null, empty or whitespace input, which is
            // rejected earlier.
            if (split.Length != 3 && split.Length != 2)
                return Result.Failure<Position>("Position string is in incorrect format");
            // Parsed with the invariant culture.
            var parse1 = double.TryParse(split[0].Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double lat);
            var parse2 = double.TryParse(split[1].Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double lon);
            if (!parse1 || !parse2)
                return Result.Failure<Position>("The longitude or latitude value is in incorrect format (could not be parsed)");
            return Result.Success(new Position(lat, lon));
        }
    }
}
