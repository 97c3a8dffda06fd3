/*
 * Turns a bool flash state into an icon: true loads the file image flash_on, false loads
 * flash_off, and any non-bool value, including null, gives null. Converting back throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace velterio.Common.UI.Converters
{
    public class FlashImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool flashState)
            {
                var path = flashState ? "flash_on" : "flash_off";

                return ImageSource.FromFile(path);
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
