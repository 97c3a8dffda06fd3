using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace velterio
{
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }

    /// <summary>
    /// A positive count shows.
    /// </summary>
    public class IntToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is int i && i > 0;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// An answer's text shows its view once it holds something.
    /// </summary>
    public class StringToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !string.IsNullOrWhiteSpace(value as string);
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class InverseStringToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => string.IsNullOrWhiteSpace(value as string);
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// The arrow of a part that can be minimised: shown open, or closed.
    /// </summary>
    public class ExpandCollaspeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => ImageSource.FromFile(value is bool b && b ? "expanded.png" : "collasped.png");
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// A sub-file link's text, "2 - Cracked wall": its number, then its name, or the last value of
    /// a name that holds a list of values.
    /// </summary>
    public class SubFileLinkTextConverter : IValueConverter
    {
        private readonly int _number;

        public SubFileLinkTextConverter(int number) => _number = number;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string displayName = (value as sysaVia.Files.FileName)?.Name ?? "";
            if (displayName.Contains(Helpers.ArrayConversionHelper.listSeperator))
                displayName = Helpers.ArrayConversionHelper.convertStringToArray(displayName, "@|@").Last();
            return _number + " - " + displayName;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// The gallery path a photo answer keeps, as the label under it shows it.
    /// </summary>
    public class PrependFilePathConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => "File path: " + value;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// A result file's Updated: 0 sent, 1 changed since, 2 queued for upload.
    /// </summary>
    public class SyncImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => ImageSource.FromFile(value is int updated && updated > 1 ? "clock_icon.png" : "sync.png");
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// A file already sent shows its sync icon faded.
    /// </summary>
    public class SyncOpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is int updated && updated == 0 ? 0.3 : 1.0;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class StatusIdLockedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is int status && status == (int)Common.ObjectStatuses.Locked;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// An attachment without its content yet shows the download icon.
    /// </summary>
    public class AttachmentDownloadImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is byte[] content && content.Length > 0 ? null : ImageSource.FromFile("download.png");
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
