/*
 * Turns a nullable DateTime into display text for one-way Xamarin.Forms bindings, showing less
 * detail as the value gets older.
 */
namespace velterio
{
    using System;
    using System.Globalization;
    using Xamarin.Forms;

    public class DateTimeConverter : IValueConverter
    {
        public object Convert(object Value, Type targetType, object parameter, CultureInfo culture)
        {
            var ts = Value as DateTime?;
            // Null input, or any input that is not a DateTime, gives null.
            if (!ts.HasValue) return null;

            var utcNow = DateTime.UtcNow;
            var tsAge = utcNow - ts;

            // Age is measured against UtcNow, so a value in the future has a negative age and also
            // shows the time of day.
            if (tsAge < TimeSpan.FromDays(1))
                return ts.Value.ToLocalTime().ToString("h:mm:ss tt");
            if (tsAge < TimeSpan.FromDays(365))
                return ts.Value.ToLocalTime().ToString("MMMdd");
            return ts.Value.ToLocalTime().ToString("yyyy-MM-dd");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
