using System;
using System.Globalization;
using Xamarin.Forms;

namespace velterio
{
    /// <summary>
    /// A question's background: answered or not, in the colour scheme's colours.
    /// </summary>
    public class BoolToBackgroundColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is bool answered && answered ? App.Layouts.AnsweredBackgroundColor : App.Layouts.UnAnsweredBackgroundColor;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class BoolToBorderColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is bool answered && answered ? App.Layouts.AnsweredBorderColor : App.Layouts.UnAnsweredBorderColor;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Sizes the pages read through x:Static.
    /// </summary>
    public static class SizeLibrary
    {
        public static double searchBarWidth => App.Layouts.SearchBarWidth;
    }

    /// <summary>
    /// Colours the pages read through x:Static.
    /// </summary>
    public static class ColorLibrary
    {
        public static Color toolbarColor => App.Layouts.ToolbarColor;
    }
}
