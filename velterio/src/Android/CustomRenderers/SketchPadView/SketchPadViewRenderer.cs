/*
 * Bridges the shared SketchPadView element to a NativeSketchPadView on Android. When the element
 * changes, any previous native view is unsubscribed and disposed and a fresh one is built. The
 * element's settings are then pushed into it, and the element's delegate properties and events are
 * wired to native methods. Later property changes forward single settings the same way, while the
 * native MaxZoomChanged and IsEmptyChanged events flow back into the element. Most forwarding
 * helpers do nothing when no native view exists, so calls made before setup or after teardown are
 * ignored.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using velterio.Common.UI.Controls.SketchPad;
using velterio.Android.CustomRenderers.SketchPadView;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ImageSource = velterio.Common.UI.Controls.SketchPad.ImageSource;

[assembly: ExportRenderer(typeof(velterio.Common.UI.Controls.SketchPad.SketchPadView), typeof(SketchPadViewRenderer))]

namespace velterio.Android.CustomRenderers.SketchPadView
{
    public class SketchPadViewRenderer : ViewRenderer<velterio.Common.UI.Controls.SketchPad.SketchPadView, NativeSketchPadView>
    {
        public SketchPadViewRenderer(Context context) : base(context) { }

        /// <summary>
        /// The one native view this renderer creates, subscribes to and disposes; it is null
        /// between teardown and the next new element.
        /// </summary>
        private NativeSketchPadView _nativeSketchPadView;

        protected override async void OnElementChanged(ElementChangedEventArgs<velterio.Common.UI.Controls.SketchPad.SketchPadView> e)
        {
            base.OnElementChanged(e);
            // Orientation is first released to FullSensor and, only when a new element arrives,
            // locked back to UserPortrait further down.
            Xamarin.Essentials.Platform.CurrentActivity.RequestedOrientation = ScreenOrientation.FullSensor;

            // Unsubscribing before Dispose stops the old view from raising events into this
            // renderer, so no native view is carried over to a new element.
            if (_nativeSketchPadView != null)
            {
                _nativeSketchPadView.MaxZoomChanged -= OnMaxZoomChanged;
                _nativeSketchPadView.IsEmptyChanged -= OnIsEmptyChanged;
                _nativeSketchPadView.Dispose();
                _nativeSketchPadView = null;
            }

            if (e.OldElement != null)
            {
                RemoveHandlers(e.OldElement);
            }

            if (e.NewElement != null)
            {
                if (_nativeSketchPadView == null)
                {
                    _nativeSketchPadView = new NativeSketchPadView(Context);
                    _nativeSketchPadView.MaxZoomChanged += OnMaxZoomChanged;
                    _nativeSketchPadView.IsEmptyChanged += OnIsEmptyChanged;
                }

                Xamarin.Essentials.Platform.CurrentActivity.RequestedOrientation = ScreenOrientation.UserPortrait;
                SetNativeControl(_nativeSketchPadView);

                // Applied before the handlers are attached; SetMaxImageSize ignores zero.
                SetMaxImageSize(Element.MaxImageLength);

                // Because the override is async void, Forms does not wait for this call, and the
                // element's events are hooked only after its awaits finish.
                await AddHandlersAsync(e.NewElement);
            }
        }

        /// <summary>
        /// Returning false keeps the renderer from taking touch events, so they reach the native
        /// sketch view.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return false;
        }

        protected override async void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Each property is forwarded on its own. Image and FileName both trigger a preload,
            // and StoredInDeviceGallery is set before preloading because it decides which source
            // the preload reads.
            switch (e.PropertyName)
            {
                case nameof(Element.StrokeColor):
                    SetColor(Element.StrokeColor);
                    break;
                case nameof(Element.Mode):
                    SetDrawMode(Element.Mode);
                    break;
                case nameof(Element.ImageSource):
                    await SetBackgroundImageFromFileAsync(Element.ImageSource);
                    break;
                case nameof(Element.Image):
                case nameof(Element.FileName):
                    await PreLoadImageIfNeededAsync(Element);
                    break;
                case nameof(Element.StoredInDeviceGallery):
                    SetStoredInDeviceGallery(Element.StoredInDeviceGallery);
                    await PreLoadImageIfNeededAsync(Element);
                    break;
                case nameof(Element.ImageNotInDatabase):
                    SetImageNotInDatabase(Element.ImageNotInDatabase);
                    break;
                case nameof(Element.MaxImageLength):
                    SetMaxImageSize(Element.MaxImageLength);
                    break;
            }
        }

        /// <summary>
        /// Reverses AddHandlersAsync, including nulling the delegate properties so the old element
        /// can no longer call into a native view that has been disposed.
        /// </summary>
        private void RemoveHandlers(velterio.Common.UI.Controls.SketchPad.SketchPadView element)
        {
            if (element == null) return;

            element.OnDelete -= OnDeleteTapped;
            element.OnUndo -= OnUndoTapped;
            element.OnAddTimeStamp -= OnAddTimeStampTapped;
            element.OnStartCameraPreview -= OnStartCameraPreviewTapped;
            element.OnEndCameraPreview -= OnEndCameraPreviewTapped;
            element.OnRotateCamera -= OnRotateCameraTapped;
            element.OnToggleFlash -= OnToggleFlashTapped;
            element.OnPinchZoomed -= OnZoomed;
            element.GetSketchInfoAsync = null;
            element.SaveImageToGalleryAsync = null;
            element.CapturePhotoAsync = null;
        }

        /// <summary>
        /// Order matters: settings and the background image reach the native view first, then the
        /// delegates are assigned, then the preload runs, and only then are events subscribed.
        /// Button events raised during these awaits therefore go unhandled.
        /// </summary>
        private async Task AddHandlersAsync(velterio.Common.UI.Controls.SketchPad.SketchPadView element)
        {
            SetColor(element.StrokeColor);
            SetDrawMode(element.Mode);
            SetStoredInDeviceGallery(element.StoredInDeviceGallery);
            SetImageNotInDatabase(element.ImageNotInDatabase);
            await SetBackgroundImageFromFileAsync(element.ImageSource);

            // The element calls these delegates to read sketch data, save to the gallery and
            // capture photos through the native view.
            element.GetSketchInfoAsync = _nativeSketchPadView.GetSketchInfoAsync;
            element.SaveImageToGalleryAsync = _nativeSketchPadView.SaveToGalleryAsync;
            element.CapturePhotoAsync = _nativeSketchPadView.CapturePhotoAsync;

            await PreLoadImageIfNeededAsync(element);

            element.OnDelete += OnDeleteTapped;
            element.OnUndo += OnUndoTapped;
            element.OnAddTimeStamp += OnAddTimeStampTapped;
            element.OnStartCameraPreview += OnStartCameraPreviewTapped;
            element.OnEndCameraPreview += OnEndCameraPreviewTapped;
            element.OnRotateCamera += OnRotateCameraTapped;
            element.OnToggleFlash += OnToggleFlashTapped;
            element.OnPinchZoomed += OnZoomed;
        }

        private void OnUndoTapped(object sender, EventArgs e)
        {
            _nativeSketchPadView?.Undo();
        }

        private void OnDeleteTapped(object sender, EventArgs e)
        {
            _nativeSketchPadView?.Clear();
        }

        private async void OnAddTimeStampTapped(object sender, EventArgs e)
        {
            if (_nativeSketchPadView == null) return;

            await _nativeSketchPadView.ToggleTimeStampAsync();
        }

        private void OnStartCameraPreviewTapped(object sender, EventArgs e)
        {
            _nativeSketchPadView?.StartPreview();
        }

        private void OnEndCameraPreviewTapped(object sender, EventArgs e)
        {
            _nativeSketchPadView?.EndPreview();
        }

        private void OnRotateCameraTapped(object sender, EventArgs e)
        {
            _nativeSketchPadView?.RotateCamera();
        }

        private void OnToggleFlashTapped(object sender, bool flashOn)
        {
            _nativeSketchPadView?.ToggleFlash(flashOn);
        }

        /// <summary>
        /// The pinch value is passed to Zoom unchanged.
        /// </summary>
        private void OnZoomed(object sender, double e)
        {
            _nativeSketchPadView?.Zoom(e);
        }

        /// <summary>
        /// Forwards the native view's not-empty flag, which IsEmptyChanged carries, into IsNotEmpty.
        /// </summary>
        private void OnIsEmptyChanged(object sender, bool isNotEmpty)
        {
            Element.IsNotEmpty = isNotEmpty;
        }

        /// <summary>
        /// Lets the element bound its zoom by the maximum the native view reports.
        /// </summary>
        private void OnMaxZoomChanged(object sender, int maxZoom)
        {
            Element.SetMaxZoom(maxZoom);
        }

        /// <summary>
        /// The gallery file wins. With StoredInDeviceGallery true and a non-empty FileName, the
        /// file is loaded asynchronously; otherwise a non-empty Image byte sequence is preloaded;
        /// with neither, nothing happens. For example, StoredInDeviceGallery false with a FileName
        /// set falls through to Image.
        /// </summary>
        private async Task PreLoadImageIfNeededAsync(velterio.Common.UI.Controls.SketchPad.SketchPadView sketchPadView)
        {
            if (_nativeSketchPadView == null) return;

            if (sketchPadView.StoredInDeviceGallery && !String.IsNullOrEmpty(sketchPadView.FileName))
            {
                await _nativeSketchPadView.PreLoadImageAsync(sketchPadView.FileName);
            }
            else if (sketchPadView.Image?.Any() == true)
            {
                _nativeSketchPadView.PreLoadImage(sketchPadView.Image);
            }
        }

        private void SetImageNotInDatabase(bool imageNotInDatabase)
        {
            _nativeSketchPadView?.SetImageNotInDatabase(imageNotInDatabase);
        }

        private void SetColor(Xamarin.Forms.Color color)
        {
            _nativeSketchPadView?.SetStrokeColor(color);
        }

        private void SetStoredInDeviceGallery(bool storedInDeviceGallery)
        {
            _nativeSketchPadView?.SetImageStoredInDeviceGallery(storedInDeviceGallery);
        }

        /// <summary>
        /// Zero sends nothing, so the native view keeps whatever maximum it already had.
        /// </summary>
        private void SetMaxImageSize(int maxImageSize)
        {
            if (maxImageSize == 0) return;

            _nativeSketchPadView?.SetMaxImageSize(maxImageSize);
        }

        private void SetDrawMode(DrawMode mode)
        {
            _nativeSketchPadView?.SetDrawMode(mode);
        }

        private async Task SetBackgroundImageFromFileAsync(ImageSource source)
        {
            // A null source or a missing native view skips loading; otherwise the image and its
            // gallery flag are passed together.
            if (source == null || _nativeSketchPadView == null) return;

            await _nativeSketchPadView.SetBackgroundImageFromFileAsync(source.Image, source.IsFromGallery);
        }
    }
}
