/*
 * Holds a fixed position and converts it to and from text. The formatted string gives up to six
 * decimals in the invariant culture. GetPositionFromString reads that string back, with or without
 * the accuracy, giving the rounded coordinates with accuracy 0.
 */
using CSharpFunctionalExtensions;
using System;
using System.Globalization;

namespace alveTo
{
    /// <summary>
    /// A position with its accuracy in metres and the time it was taken. As text it is
    /// "lat,lon", with " ± 5.0m" after it when the accuracy is shown.
    /// </summary>
    public class Geolocation
    {
        public Geolocation(double latitude, double longitude, double accuracy, DateTime time)
        {
            Latitude = latitude;
            Longitude = longitude;
            Accuracy = accuracy;
            Time = time;
        }

        public double Latitude { get; }
        public double Longitude { get; }
        public double Accuracy { get; }
        public DateTime Time { get; }

        /// <summary>
        /// 0,0 is also a real place, so this value can be told apart only by reference or by its
        /// default Time.
        /// </summary>
        public static Geolocation Unknown { get; } = new Geolocation(0, 0, 0, default(DateTime));

        /// <summary>
        /// Example: 48.11730001 gives "48.1173"; the # digits drop trailing zeros.
        /// </summary>
        public string GetFormattedString() =>
            Latitude.ToString("0.######", CultureInfo.InvariantCulture) + "," + Longitude.ToString("0.######", CultureInfo.InvariantCulture);

        public string GetFormattedStringWithAccuracy() =>
            GetFormattedString() + " ± " + Accuracy.ToString("0.0", CultureInfo.InvariantCulture) + "m";

        /// <summary>
        /// Reads "lat{separator}lon", ignoring anything from a '±' on.
        /// </summary>
        public static Result<Geolocation> GetPositionFromString(string position, char separator = ',')
        {
            // The text from '±' on is cut off before splitting, so "48.1,11.5 ± 5.0m" reads as
            // 48.1 and 11.5. Null reads as empty and fails the count check.
            var parts = (position ?? "").Split('±')[0].Split(separator);
            if (parts.Length != 2)
            {
                return Result.Failure<Geolocation>($"Position '{position}' is not in the form lat{separator}lon");
            }
            if (!double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
                || !double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude))
            {
                return Result.Failure<Geolocation>($"Position '{position}' does not hold two numbers");
            }
            // The text holds no accuracy or time, so these come back as 0 and the default.
            return Result.Success(new Geolocation(latitude, longitude, 0, default(DateTime)));
        }
    }
}
