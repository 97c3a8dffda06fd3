using System;
using System.IO;
using System.Linq;

namespace velterio.Helpers
{
	public static class PhotoResizerHelper
    {
		//on android 32 bit system is somewhere around 3.5 MB in terms of bytes an image can be before crashing.
        private static int desiredSize = 400000;//bytes
     
		public static byte[] ResizeImage(byte[] imageData, float width, float height, int quality)
		{
			// Null or empty input returns an empty array without decoding.
			if (imageData is null || !imageData.Any())
				return new byte[0];
			return ResizeImageAndroid(imageData, width, height, quality);

		}

		public static byte[] ResizeImageAndroid(byte[] imageData, float width, float height, int quality)
		{
            //apply display scaling to get exact needed size in terms of pixel density
            width *= (float)velterio.App.DisplayScaleFactor;
            // Target sizes arrive in display units and are converted to pixels: 100 at a scale
            // factor of 2 becomes 200.
            height *= (float)velterio.App.DisplayScaleFactor;

            //initially decodes with the minimum possible settings to get actual image dimensions that we can be used in calculations
            var initialOptions = new global::Android.Graphics.BitmapFactory.Options
			{
                // Decodes at reduced resolution: bytes / 400000 in integer math, at least 1. A
                // 1,200,000-byte photo gets 3.
                InSampleSize = Math.Max(1, imageData.Length / desiredSize)
			}; 

            var originalImage = global::Android.Graphics.BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length, initialOptions); 

			float originalWidth = originalImage.Width;
			float originalHeight = originalImage.Height;
			var scale = 0.0f;
			// First we get the the height or width that is non-zero 
			if (originalWidth > originalHeight)
			{
				scale = width / originalWidth;
			}
			else
			{
				scale = height / originalHeight;
			}

			// Get the new size based on the aspect ratio of the original size. 
			var newHeight = originalHeight * scale;
			var newWidth = originalWidth * scale;

			//crops the image to the needed size contained in the options and quality
			// the smaller the size of the image wsent back the lower the quality. you will want to manually compress it to get a quality between 0-100
			var resizedImage = global::Android.Graphics.Bitmap.CreateScaledBitmap(originalImage, (int)newWidth, (int)newHeight, false);
			using (var ms = new MemoryStream())
			{ 
				// PNG is lossless, so Android ignores the quality value here.
				resizedImage.Compress(global::Android.Graphics.Bitmap.CompressFormat.Png, quality, ms);
				return ms.ToArray();
			}

		}


    
    }
}
