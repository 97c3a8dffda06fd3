using System;
using System.Globalization;
using Xamarin.Forms;

namespace velterio.Android.Converters
{
    /// <summary>
    /// A zoom level as the camera shows it: one decimal and an "x".
    /// </summary>
    public class RoundedDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is double d ? Math.Round(d, 1).ToString("0.0", culture) + "x" : "";
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
