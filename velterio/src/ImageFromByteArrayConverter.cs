/*
 * Turns a bound byte array into a small image source. The bytes are resized with
 * PhotoResizerHelper and then wrapped in a stream. Null, non-array and empty input give no image.
 */
using System;
using System.IO;
using System.Linq;
using velterio.Helpers;
using Xamarin.Forms;

namespace velterio
{
	public class ImageFromByteArrayConverter : IValueConverter
	{
		public object Convert (object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// The `as` cast yields null for other types, so those return null instead of throwing.
			var bytes = value as byte[];

			if (bytes == null) {
				return null;
			}

			if (!bytes.Any()) {
				return null;
			}
		
			return ImageSource.FromStream (() =>
			{
				// The resize runs inside the factory, so it repeats each time the stream is
				// requested.
				var ms = new MemoryStream (PhotoResizerHelper.ResizeImage (bytes, 60f, 60f, 100));
				ms.Position = 0;
				return ms;
			});
		}

		public object ConvertBack (object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException ();
		}
	}
}
