/*
 * Converts a string file path into a stream-backed image source that reads through the gallery
 * service, and returns null for any non-string value. The stream is opened only when Xamarin.Forms
 * loads the image, and that load's cancellation token is passed on to GetImageStreamAsync.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Prism.Ioc;
using Prism;
using velterio.Common.UI.Services;

namespace velterio.Common.UI.Converters
{
    public class ImageFromGalleryPathConverter : IValueConverter
    {
        /// <summary>
        /// The container is not consulted until the first string value is converted, and the
        /// service is then reused by this converter instance.
        /// </summary>
        private readonly Lazy<IGalleryService> _galleryService =
           new Lazy<IGalleryService>(() => PrismApplicationBase.Current.Container.Resolve<IGalleryService>());

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value is string filePath)
                {
                    return ImageSource.FromStream((token) => _galleryService.Value.GetImageStreamAsync(filePath, token));
                }
            }
            catch (OperationCanceledException)
            {
                // ignored
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
