/*
 * Turns a bound byte array into a Xamarin.Forms image source; converting back is not supported.
 */
using Xamarin.Forms;
using System;
using System.Globalization;
using System.IO;

namespace velterio
{
	public class ImageConverter : IValueConverter
	{
		public object Convert (object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null 
					|| value is DBNull) { return null; }

			// Any non-null value that is not a byte array throws InvalidCastException here.
			byte[] bArray = (byte[])value;
			// The factory wraps the same array in a new stream on every call, so the source can be
			// read more than once.
			return ImageSource.FromStream (() => {
				var ms = new MemoryStream (bArray);
				ms.Position = 0;
				return ms;
			});
		}

		public object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException ();
		}
	}
}
