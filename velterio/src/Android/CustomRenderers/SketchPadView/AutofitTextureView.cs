using System;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Java.Lang;
using Math = System.Math;

namespace velterio.Android.CustomRenderers.SketchPadView
{
    /// <summary>
    /// A <see cref="SurfaceView"/> that is capable of automatically adjusting its aspect ratio
    /// as well as tracking a pinch-to-zoom scale (Android implementation)
    /// </summary>
    public class AutofitTextureView : SurfaceView, ScaleGestureDetector.IOnScaleGestureListener, View.IOnTouchListener
    {
        private readonly CameraHelper _cameraHelper;
        private readonly ScaleGestureDetector _scaleGestureDetector;
        private float _aspectRatio;
        private float _scaleFactor;
        public AutofitTextureView(Context context) : base(context)
        {
            _cameraHelper = new CameraHelper(this);
            _scaleGestureDetector = new ScaleGestureDetector(context, this);
        }

        protected AutofitTextureView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public CameraHelper Helper => _cameraHelper;

        /// <summary>
        /// Sets the aspect ratio for this view. The size of the view will be measured based on the ratio calculated from
        /// the parameters. Note that the actual sizes of parameters don't matter, that is, a ratio of width:height = 1:2 leads to same size as 4:8 (both are 1:2)
        /// </summary>
        /// <param name="width">Relative horizontal size.</param>
        /// <param name="height">Relative vertical size.</param>
        public void SetAspectRatio(int width, int height)
        {
            if (width < 0 || height < 0)
            {
                throw new System.ArgumentException("Size cannot be negative.");
            }

            _aspectRatio = (float)width / height;
            // Failures while resizing are ignored, but the new ratio is still kept for the next
            // measure.
            try
            {
                // Resize the surface buffer and re-measure the view
                Holder?.SetFixedSize(width, height);
                RequestLayout();
            }
            catch
            {
            }
        }

        public bool OnTouch(View? v, MotionEvent? e)
        {
            _scaleGestureDetector.OnTouchEvent(e);
            // Consumes every touch so the detector sees each gesture from start to end.
            return true;
        }

        public bool OnScale(ScaleGestureDetector? detector)
        {
            _scaleFactor *= detector.ScaleFactor;
            // Keeps the zoom scale within 0.1 to 10, however far a pinch goes.
            _scaleFactor = Math.Max(
                0.1f,
                Math.Min(_scaleFactor, 10.0f)
            );
            return true;
        }

        public bool OnScaleBegin(ScaleGestureDetector? detector)
        {
            // Returning true lets the detector go on to report OnScale for this gesture.
            return true;
        }

        public void OnScaleEnd(ScaleGestureDetector? detector)
        {
        }

        protected override void Dispose(bool disposing)
        {
            // The preview is stopped before the helper is disposed and the camera released.
            _cameraHelper?.StopPreview();
            _cameraHelper?.Dispose();
            _scaleGestureDetector?.Dispose();

            base.Dispose(disposing);
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            var width = MeasureSpec.GetSize(widthMeasureSpec);
            var height = MeasureSpec.GetSize(heightMeasureSpec);

            // A ratio of zero means SetAspectRatio has not been called, so the parent's sizes are
            // used unchanged.
            if (_aspectRatio == 0f)
            {
                SetMeasuredDimension(width, height);
                return;
            }

            int newWidth, newHeight;
            // Portrait views use the inverted ratio, so the same ratio works in either
            // orientation.
            var adjustedAr = width > height ? _aspectRatio : 1f / _aspectRatio;
            // The view grows past one side of the parent so that it fills it. For example, a ratio
            // of 4:3 (1.333) in a 1080x1920 portrait view gives adjustedAr 0.75. Since 1080 <
            // 1440, the view is measured at 1440x1920.
            if (width < height * adjustedAr)
            {
                newHeight = height;
                newWidth = (int)(height * adjustedAr);
            }
            else
            {
                newWidth = width;
                newHeight = (int)(width / adjustedAr);
            }
            SetMeasuredDimension(newWidth, newHeight);
        }
    }
}
