/*
 * Turns a MapLayer into its title: the layer's file name, or "From file" when it has no file data
 * or name. Any other value gives an empty string. ConvertBack throws, so the converter suits
 * one-way bindings only.
 */
using System;
using System.Globalization;
using alveTo.UI.Controls.Maps.LayeredMap;
using Xamarin.Forms;

namespace alveTo.UI.Converters
{
    public class MapLayerToTitleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is MapLayer mapLayer)
            {
                return mapLayer.FileData?.FileName ?? "From file";
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
