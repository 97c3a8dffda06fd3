/*
 * A page that, on Prism initialization, copies photo form settings and image bytes out of a
 * PhotoFormNavigationData passed under the "navdata" key into its own settable properties;
 * navigating to or from the page does nothing else.
 */
using Xamarin.Forms;
using System;
using Prism.Common;
using Prism.Navigation;

namespace velterio
{
    public class PhotoFormPage : ContentPage, INavigationAware, IInitialize
    {
        public string Type { get; set; }
        public string FileName { get; set; }
        public byte[] Image { get; set; }
        public string MessageKey { get; set; }
        public bool ImageNotInDatabase { get; set; }
        public bool ImageStoredInDeviceGallery { get; set; }
        public int MaxImageLength { get; set; }
        public string Geo { get; set; }

        public PhotoFormPage() : base()
        {

        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        public void Initialize(INavigationParameters parameters)
        {
            // The as cast yields null when the value is null or of another type, and the page then
            // keeps its current property values.
            var data = parameters["navdata"] as PhotoFormNavigationData;
            if (data == null)
                return;

            // The TaskCompletionSource is not copied to the page.
            Type = data.Type;
            FileName = data.FileName;
            Image = data.Image;
            MessageKey = data.MessageKey;
            ImageNotInDatabase = data.ImageNotInDatabase;
            ImageStoredInDeviceGallery = data.ImageStoredInDeviceGallery;
            MaxImageLength = data.MaxImageLength;
            Geo = data.Geo;
        }
    }
}
