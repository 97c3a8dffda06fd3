/*
 * Picks a camera preview resolution capped at the display size or 1080p, and computes how far
 * sensor output must be rotated to match the device's current orientation. Both methods read the
 * current activity through Xamarin.Essentials. A nested wrapper compares sizes by their long and
 * short sides, so portrait and landscape sizes compare alike.
 */
using System;
using System.Linq;
using Android.Hardware.Camera2.Params;
using Android.Util;
using Xamarin.Essentials;

namespace velterio.Android.CustomRenderers.SketchPadView
{
    public static class Helpers
    {
        private static readonly SmartSize Size1080P = new SmartSize(1920, 1080);

        public static Size GetPreviewOutputSize(global::Android.Hardware.Camera2.CameraCharacteristics cameraCharacteristics)
        {
            var displayPoint = new global::Android.Graphics.Point();

            Platform.CurrentActivity.WindowManager.DefaultDisplay.GetRealSize(displayPoint);

            var displaySize = new SmartSize(displayPoint.X, displayPoint.Y);

            // Either side reaching its 1080p counterpart caps at 1920x1080, so a 2400x1080 screen
            // is capped at 1920x1080, while a 1280x720 screen caps at itself.
            var hdScreen = displaySize.Long >= Size1080P.Long || displaySize.Short >= Size1080P.Short;
            var maxSize = hdScreen ? Size1080P : displaySize;

            var map = cameraCharacteristics.Get(global::Android.Hardware.Camera2.CameraCharacteristics.ScalerStreamConfigurationMap) as StreamConfigurationMap;
            if (map != null)
            {
                var sizes = map.GetOutputSizes(Java.Lang.Class.FromType(typeof(global::Android.Graphics.SurfaceTexture)));
                // Largest area first, so First below takes the biggest size whose sides both fit
                // the cap, and it throws if none fit.
                var sizeList = sizes?.OrderByDescending(x => x.Width * x.Height)
                    .Select(x => new SmartSize(x.Width, x.Height));

                var result = sizeList?.First(x => (x.Long <= maxSize.Long && x.Short <= maxSize.Short)).Size;

                var returL = new Size(result.Width, result.Height);

                if (sizeList != null)
                {
                    foreach (var s in sizeList)
                    {
                        s.Size?.Dispose();
                    }
                }

                return returL;
            }

            // Without a stream configuration map, the display size is returned uncapped.
            return displaySize.Size;
        }

        /// <summary>
        /// Returns 0 to 359 degrees; the device rotation is subtracted from the sensor orientation
        /// for front cameras and added for back cameras.
        /// </summary>
        public static int ComputeRelativeRotation(int sensorOrientationDegrees, bool isFrontCamera)
        {
            if (Platform.CurrentActivity is MainActivity mainActivity)
            {
                var deviceOrientation = mainActivity.Orientation;

                int deviceOrientationDegrees;

                switch (deviceOrientation)
                {
                    case global::Android.Views.SurfaceOrientation.Rotation0:
                        deviceOrientationDegrees = 0;
                        break;
                    case global::Android.Views.SurfaceOrientation.Rotation90:
                        deviceOrientationDegrees = 90;
                        break;
                    case global::Android.Views.SurfaceOrientation.Rotation180:
                        deviceOrientationDegrees = 180;
                        break;
                    case global::Android.Views.SurfaceOrientation.Rotation270:
                        deviceOrientationDegrees = 270;
                        break;
                    default:
                        deviceOrientationDegrees = 0;
                        break;

                }

                var sign = isFrontCamera ? 1 : -1;

                // Adding 360 keeps the operand non-negative before the modulo: front sensor 270
                // with device 90 gives 180, and back sensor 90 with device 90 gives 180.
                return (sensorOrientationDegrees - deviceOrientationDegrees * sign + 360) % 360;
            }
            // Reports no rotation when the current activity isn't MainActivity.
            return 0;

        }

        private class SmartSize
        {
            public SmartSize(int width, int height)
            {
                Size = new Size(width, height);
            }
            public int Long => Math.Max(Size.Width, Size.Height);
            public int Short => Math.Min(Size.Width, Size.Height);
            public Size Size { get; }
        }
    }
}
