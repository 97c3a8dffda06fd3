/*
 * One-way converter that turns an integer into display text capped at "10+"; null or DBNull gives
 * null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace velterio.Converters
{
    public class IntMaxTenConverter : IValueConverter
    {
        public object Convert(object Value, Type targetType, object parameter, CultureInfo culture)
		{
			if (Value is null || Value is DBNull)
				return null;
			var val = (int)Value;
            // Example: 12 returns "10+", while 10 returns "10".
            if (val > 10)
            {
                return "10+";
            }


            return val.ToString();
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
            throw new NotSupportedException();
		}
    }
}
