using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Threading;
using Xamarin.Forms;
using Prism.Navigation;
using Prism.Common;

namespace velterio.Views
{
    public partial class ImageViewPage : ContentPageBase
    {
        public ImageViewPage()
        {
            InitializeComponent();
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            var data = parameters["navdata"];

            // There could be no navigation data 
            if (data == null)
                return;

            // Only a List<object> passes here; an array or a typed list such as List<string>
            // throws even when it holds two items.
            if (!(data is List<object>))
                throw new Exception($"Incorrect navigation data for {typeof(ImageViewPage)}");

            var list = data as List<object>;

            // Navigation data has to have 2 objects: 1) ImageData (byte[]); and 2) Name (string)
            if (list.Count < 2)
                throw new Exception($"Incorrect navigation data for {typeof(ImageViewPage)}");

            // A wrong type at either position is not an error: the matching control is simply left
            // unset.
            var imageData = list[0];
            var name = list[1];
            
            //Set image source if nagivation data contains proper image data
            if (imageData is byte[] imageBytes) {
                // The image source's delegate hands back a new stream, wrapping the navigation
                // bytes, each time the image asks for it.
                StreamImageSource imageSource = new StreamImageSource
                {
                    Stream = (CancellationToken arg) => {
                        return Task.FromResult((System.IO.Stream)new MemoryStream(imageBytes));
                    }
                };

                myImage.Source = imageSource;
            }
            
            //Set the full name to the name Label
            if (name is string fullNameString)
                nameLabel.Text = fullNameString;

            //Call at the end
            base.OnNavigatedTo(parameters);
        }
    }
}
