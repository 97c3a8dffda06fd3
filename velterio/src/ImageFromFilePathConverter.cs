/*
 * Reads an image file stored under the personal folder and resizes it with the same arguments as
 * the byte-array converter. The result is returned as an image source.
 */
using Xamarin.Forms;
using System;
using System.IO;
using velterio.Helpers;

namespace velterio
{
	public class ImageFromFilePathConverter : IValueConverter
	{
		public object Convert (object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// A non-string, null or blank value returns null.
			if (value is string filePath && !String.IsNullOrWhiteSpace (filePath)) {
				return ImageSource.FromStream (() =>
				{
					// If filePath is absolute, Path.Combine returns it unchanged. The file is read
					// only when the stream is requested, so a missing file fails then and not
					// during conversion.
					byte[] bytes = File.ReadAllBytes (Path.Combine(Environment.GetFolderPath (Environment.SpecialFolder.Personal), filePath) ?? "");

					var ms = new MemoryStream (PhotoResizerHelper.ResizeImage (bytes, 60f, 60f, 100));

					ms.Position = 0;
					return ms;
				});
			}
			return null;
		}

		public object ConvertBack (object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException ();
		}


	}
}
