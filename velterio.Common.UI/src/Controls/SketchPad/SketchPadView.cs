/*
 * A drawing and camera surface that keeps its state in bindable properties such as stroke colour,
 * draw mode, image source, flash and zoom limit. Its command methods, such as Undo, RotateCamera
 * and SetCameraZoom, do no drawing or camera work here. Each raises a weak event that subscribers
 * act on, passing the new flash state or zoom value where there is one. The ImageSource setter and
 * Delete also update CanAddTimeStamp. The three delegate properties are plain slots that the view
 * stores but never calls.
 */
using velterio.Common.Models;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using WeakEvent;

namespace velterio.Common.UI.Controls.SketchPad
{
    public class SketchPadView : View
    {
        /// <summary>
        /// Each event passes subscription to its own weak source, so a collected subscriber drops
        /// out without unsubscribing.
        /// </summary>
        public event EventHandler<EventArgs> OnDelete
        {
            add => _deleteEventSource.Subscribe(value);
            remove => _deleteEventSource.Unsubscribe(value);
        }

        public event EventHandler<EventArgs> OnUndo
        {
            add => _undoEventSource.Subscribe(value);
            remove => _undoEventSource.Unsubscribe(value);
        }

        public event EventHandler<EventArgs> OnAddTimeStamp
        {
            add => _addTimeStampEventSource.Subscribe(value);
            remove => _addTimeStampEventSource.Unsubscribe(value);
        }

        public event EventHandler<EventArgs> OnStartCameraPreview
        {
            add => _startCameraPreviewEventSource.Subscribe(value);
            remove => _startCameraPreviewEventSource.Unsubscribe(value);
        }

        public event EventHandler<EventArgs> OnEndCameraPreview
        {
            add => _endCameraPreviewEventSource.Subscribe(value);
            remove => _endCameraPreviewEventSource.Unsubscribe(value);
        }

        public event EventHandler<EventArgs> OnRotateCamera
        {
            add => _rotateCameraEventSource.Subscribe(value);
            remove => _rotateCameraEventSource.Unsubscribe(value);
        }

        /// <summary>
        /// Handlers receive the value of Flash after ToggleFlash has already flipped it.
        /// </summary>
        public event EventHandler<bool> OnToggleFlash
        {
            add => _toggleFlashEventSource.Subscribe(value);
            remove => _toggleFlashEventSource.Unsubscribe(value);
        }

        /// <summary>
        /// Handlers receive the value given to SetCameraZoom unchanged; it is not limited by
        /// MaxZoom here.
        /// </summary>
        public event EventHandler<double> OnPinchZoomed
        {
            add => _pinchZoomEventSource.Subscribe(value);
            remove => _pinchZoomEventSource.Unsubscribe(value);
        }

        public static readonly BindableProperty StrokeColorProperty =
            BindableProperty.Create(nameof(StrokeColor), typeof(Color), typeof(SketchPadView), Color.Black, BindingMode.OneWay);

        /// <summary>
        /// Registered under the CLR property's name, Mode, rather than DrawMode.
        /// </summary>
        public static readonly BindableProperty DrawModeProperty =
            BindableProperty.Create(nameof(Mode), typeof(DrawMode), typeof(SketchPadView), DrawMode.Trace, BindingMode.OneWay);

        public static readonly BindableProperty ImageSourceProperty =
            BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(SketchPadView), null, BindingMode.OneWay);

        public static readonly BindableProperty CanAddTimeStampProperty =
            BindableProperty.Create(nameof(CanAddTimeStamp), typeof(bool), typeof(SketchPadView), false, BindingMode.OneWay);

        public static readonly BindableProperty FileNameProperty =
            BindableProperty.Create(nameof(FileName), typeof(string), typeof(SketchPadView), null, BindingMode.OneWay);

        public static readonly BindableProperty GeoProperty =
            BindableProperty.Create(nameof(Geo), typeof(string), typeof(SketchPadView), null, BindingMode.OneWay);

        public static readonly BindableProperty ImageNotInDatabaseProperty =
            BindableProperty.Create(nameof(ImageNotInDatabase), typeof(bool), typeof(SketchPadView), false, BindingMode.OneWay);

        public static readonly BindableProperty StoredInDeviceGalleryProperty =
            BindableProperty.Create(nameof(StoredInDeviceGallery), typeof(bool), typeof(SketchPadView), false, BindingMode.OneWay);

        public static readonly BindableProperty MaxImageLengthProperty =
            BindableProperty.Create(nameof(MaxImageLength), typeof(int), typeof(SketchPadView), 0, BindingMode.OneWay);

        public static readonly BindableProperty ImageProperty =
            BindableProperty.Create(nameof(Image), typeof(byte[]), typeof(SketchPadView), null, BindingMode.OneWay);

        public static readonly BindableProperty FlashProperty =
            BindableProperty.Create(nameof(Flash), typeof(bool), typeof(SketchPadView), null, BindingMode.OneWay);

        public static readonly BindableProperty MaxZoomProperty =
            BindableProperty.Create(nameof(MaxZoom), typeof(int), typeof(SketchPadView), null, BindingMode.OneWay);

        public Color StrokeColor
        {
            get => (Color)GetValue(StrokeColorProperty);
            set => SetValue(StrokeColorProperty, value);
        }

        public DrawMode Mode
        {
            get => (DrawMode) GetValue(DrawModeProperty);
            set => SetValue(DrawModeProperty, value);
        }

        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set
            {
                // The comparison is by reference, so reassigning the same object leaves
                // CanAddTimeStamp as it was.
                var canAddTimestamp = ImageSource != value;
                SetValue(ImageSourceProperty, value);

                if (canAddTimestamp)
                {
                    // A new camera image enables the timestamp, while a gallery image or null
                    // disables it. Bindings set the property without running this setter, so the
                    // rule applies only to direct assignment.
                    CanAddTimeStamp = value != null && !value.IsFromGallery;
                }
            }
        }

        public bool CanAddTimeStamp
        {
            get => (bool)GetValue(CanAddTimeStampProperty);
            set => SetValue(CanAddTimeStampProperty, value);
        }

        public string FileName
        {
            get => (string)GetValue(FileNameProperty);
            set => SetValue(FileNameProperty, value);
        }

        public string Geo
        {
            get => (string)GetValue(GeoProperty);
            set => SetValue(GeoProperty, value);
        }

        public bool ImageNotInDatabase
        {
            get => (bool) GetValue(ImageNotInDatabaseProperty);
            set => SetValue(ImageNotInDatabaseProperty, value);
        }

        public bool StoredInDeviceGallery
        {
            get => (bool)GetValue(StoredInDeviceGalleryProperty);
            set => SetValue(StoredInDeviceGalleryProperty, value);
        }

        public int MaxImageLength
        {
            get => (int) GetValue(MaxImageLengthProperty);
            set => SetValue(MaxImageLengthProperty, value);
        }

        public byte[] Image
        {
            get => (byte[]) GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }

        public bool Flash
        {
            get => (bool) GetValue(FlashProperty);
            set => SetValue(FlashProperty, value);
        }

        public int MaxZoom
        {
            get => (int) GetValue(MaxZoomProperty);
            // The setter is private, so outside code changes the limit only through SetMaxZoom.
            private set => SetValue(MaxZoomProperty, value);
        }

        public void Delete()
        {
            // The flag is cleared before OnDelete is raised, so handlers already see timestamps
            // disallowed.
            CanAddTimeStamp = false;
            _deleteEventSource.Raise(this, EventArgs.Empty);
        }

        public void Undo()
        {
            _undoEventSource.Raise(this, EventArgs.Empty);
        }

        public void ToggleTimeStamp()
        {
            // Raises the event without checking CanAddTimeStamp.
            _addTimeStampEventSource.Raise(this, EventArgs.Empty);
        }

        public void StartPreview()
        {
            _startCameraPreviewEventSource.Raise(this, EventArgs.Empty);
        }

        public void EndPreview()
        {
            _endCameraPreviewEventSource.Raise(this, EventArgs.Empty);
        }

        public void RotateCamera()
        {
            _rotateCameraEventSource.Raise(this, EventArgs.Empty);
        }

        public void ToggleFlash()
        {
            // The state flips first, so going from false to true sends true to OnToggleFlash
            // handlers.
            Flash = !Flash;
            _toggleFlashEventSource.Raise(this, Flash);
        }

        public void SetCameraZoom(double value)
        {
            _pinchZoomEventSource.Raise(this, value);
        }

        public void SetMaxZoom(int value)
        {
            // Updates MaxZoom for bindings and raises no event.
            MaxZoom = value;
        }

        /// <summary>
        /// A plain auto-property, not bindable, so changing it raises no property-change
        /// notification.
        /// </summary>
        public bool IsNotEmpty { get; set; }

        /// <summary>
        /// These three delegates are ordinary settable properties and the view never invokes them.
        /// </summary>
        public Func<Task<SketchInfo>> GetSketchInfoAsync { get; set; }

        public Func<Task> SaveImageToGalleryAsync { get; set; }

        public Func<Task<bool>> CapturePhotoAsync { get; set; }

        private readonly WeakEventSource<EventArgs> _deleteEventSource = new WeakEventSource<EventArgs>();

        private readonly WeakEventSource<EventArgs> _undoEventSource = new WeakEventSource<EventArgs>();

        private readonly WeakEventSource<EventArgs> _addTimeStampEventSource = new WeakEventSource<EventArgs>();

        private readonly WeakEventSource<EventArgs> _startCameraPreviewEventSource = new WeakEventSource<EventArgs>();

        private readonly WeakEventSource<EventArgs> _endCameraPreviewEventSource = new WeakEventSource<EventArgs>();

        private readonly WeakEventSource<EventArgs> _rotateCameraEventSource = new WeakEventSource<EventArgs>();

        private readonly WeakEventSource<bool> _toggleFlashEventSource = new WeakEventSource<bool>();

        private readonly WeakEventSource<double> _pinchZoomEventSource = new WeakEventSource<double>();
    }
}
