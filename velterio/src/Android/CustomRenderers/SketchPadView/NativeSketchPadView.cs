/*
 * Provides an Android drawing surface that stacks a background image, a canvas showing the stroke
 * in progress, a camera preview and a touch layer for the camera, and draws finished strokes over
 * them in DispatchDraw. Touches build a freehand path, an arrowed line or a circle. When the
 * finger lifts, the stroke and its colour go into parallel lists that Undo, Clear and the drawing
 * code share. Images come from files, byte arrays or the camera, are corrected for EXIF
 * orientation, scaled to the screen and shown through SetBackgroundImage, which records the shown
 * bitmap for capture. CaptureImage flattens the view into a bitmap that GetSketchInfoAsync or
 * SaveToGalleryAsync turn into PNG bytes or a gallery file, while a geo lookup started in the
 * constructor feeds the optional timestamp.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using CSharpFunctionalExtensions;
using velterio.Android.Extensions;
using velterio.Android.Helpers;
using velterio.Common.Models;
using velterio.Common.UI.Controls.SketchPad;
using dalvaNex.Settings;
using alveTo;
using Prism;
using Prism.Ioc;
using WeakEvent;
using Xamarin.Essentials;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;
using ColorExtensions = Xamarin.Forms.Platform.Android.ColorExtensions;
using Geolocation = alveTo.Geolocation;
using Matrix = Android.Graphics.Matrix;
using Orientation = Android.Media.Orientation;
using Path = Android.Graphics.Path;
using Point = Android.Graphics.Point;
using PointF = Android.Graphics.PointF;
using StaticLayout = Android.Text.StaticLayout;
using TextPaint = Android.Text.TextPaint;
using View = Android.Views.View;

namespace velterio.Android.CustomRenderers.SketchPadView
{
    /// <summary>
    /// Child views are added in Initialise in the z-order background image, stroke canvas, camera
    /// texture, gesture layer, each filling the frame. The two camera views start hidden.
    /// </summary>
    public class NativeSketchPadView : FrameLayout
    {
        /// <summary>
        /// Gallery file name format; PermanentSavePictureAsync fills the placeholder with a
        /// timestamp stripped of colons and spaces.
        /// </summary>
        private const string FileNamePattern = "PS_{0}.png";
        /// <summary>
        /// Committed strokes. Index i here pairs with index i in _colors, so each add and remove
        /// touches both lists.
        /// </summary>
        private readonly List<Path> _paths = new List<Path>();
        private readonly List<Color> _colors = new List<Color>();
        /// <summary>
        /// Raw touch points of the freehand stroke in progress; replaced by the smoothed points
        /// when the finger lifts.
        /// </summary>
        private List<PointF> _currentPoints = new List<PointF>();
        /// <summary>
        /// Stroke paint 3 dp wide with round joins and caps. Initialise sets it to stroke style and
        /// gives this same object to the canvas view.
        /// </summary>
        private readonly Paint _paint = new Paint
        {
            StrokeWidth = FloatExtensions.DpToPx(3),
            StrokeJoin = Paint.Join.Round,
            StrokeCap = Paint.Cap.Round,
            AntiAlias = true,
        };

        /// <summary>
        /// Subscribers are held through weak event sources, so these events do not keep them alive.
        /// </summary>
        private readonly WeakEventSource<bool> _isEmptyChangedEventSource = new WeakEventSource<bool>();
        private readonly WeakEventSource<int> _maxZoomChangedEventSource = new WeakEventSource<int>();

        private readonly ILastKnownGeo _lastKnownGeoProvider;
        private readonly IGetGeoService _accurateGeoProvider;
        /// <summary>
        /// Started once in the constructor. AddTimeStampAsync awaits it only when no coordinates
        /// were read from a photo's EXIF data.
        /// </summary>
        private readonly Task<string> _getGeoDataTask;

        private readonly object _setImageLock = new object();

        /// <summary>
        /// Unstamped background, kept so the timestamp can be toggled off by showing it again. It
        /// is null for gallery images, which turns the toggle into a no-op.
        /// </summary>
        private Bitmap _originalImage;
        private AutofitTextureView _textureView;
        private ImageView _backgroundImageView;
        private SketchPadCanvasView _canvasView;
        private View _cameraGestureView;

        private PointF _startPoint;

        private DrawMode _drawMode;
        private bool _isNotEmpty;
        private bool _imageStoredInDeviceGallery;
        private bool _imageNotInDatabase;
        private string _fileName;
        private string _geo;
        private bool _isAddedTimeStamp;
        private bool _inCameraPreviewMode;
        /// <summary>
        /// Bitmap last passed to SetBackgroundImage, before portrait rotation. CaptureImage returns
        /// it when there are no strokes.
        /// </summary>
        private Bitmap _currentBitmap;
        /// <summary>
        /// Longest side allowed for captured images; zero leaves them unscaled.
        /// </summary>
        private int _maxImageSize;

        private Path _currentPath;
        private Color _strokeColor = Color.Red;

        /// <summary>
        /// Resolves both geo services from the Prism container before starting the geo task,
        /// because GetGeoDataAsync uses them immediately. Initialise then builds the child views.
        /// </summary>
        public NativeSketchPadView(Context context) : base(context)
        {
            _lastKnownGeoProvider = PrismApplicationBase.Current.Container.Resolve<ILastKnownGeo>();
            _accurateGeoProvider = PrismApplicationBase.Current.Container.Resolve<IGetGeoService>();

            _getGeoDataTask = GetGeoDataAsync();

            Initialise();
        }

        /// <summary>
        /// Runtime constructor for wrapping an existing Java instance. It builds no child views, so
        /// the drawing members stay unset.
        /// </summary>
        protected NativeSketchPadView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public event EventHandler<bool> IsEmptyChanged
        {
            add
            {
                _isEmptyChangedEventSource.Subscribe(value);
            }
            remove
            {
                _isEmptyChangedEventSource.Unsubscribe(value);
            }
        }

        public event EventHandler<int> MaxZoomChanged
        {
            add
            {
                _maxZoomChangedEventSource.Subscribe(value);
            }
            remove
            {
                _maxZoomChangedEventSource.Unsubscribe(value);
            }
        }

        /// <summary>
        /// Raises IsEmptyChanged only when the flag actually changes. The argument passed is the
        /// new not-empty value, so true means content is present.
        /// </summary>
        private bool IsNotEmpty
        {
            set
            {
                if(_isNotEmpty == value)
                {
                    return;
                }

                _isNotEmpty = value;

                _isEmptyChangedEventSource.Raise(this, value);
            }
        }

        /// <summary>
        /// Setting the path also hands it to the canvas view, which draws the stroke in progress.
        /// Initialise must create _canvasView before the first assignment.
        /// </summary>
        private Path CurrentPath
        {
            get => _currentPath;
            set
            {
                _currentPath = value;
                _canvasView.Path = _currentPath;
            }
        }

        /// <summary>
        /// Converts the Forms colour once and applies it to the stroke paint. New strokes record
        /// _strokeColor when committed in HandleTouchUp.
        /// </summary>
        private Color StrokeColor
        {
            get => _strokeColor;
            set
            {
                global::Android.Graphics.Color color = ColorExtensions.ToAndroid(value);

                _paint.Color = color;

                if(_canvasView?.Paint != null)
                {
                    _canvasView.Paint.Color = color;
                }

                _strokeColor = value;
            }
        }

        /// <summary>
        /// Drops the newest committed stroke and its colour, then resets the in-progress path so
        /// the canvas view shows nothing. Both views are invalidated because committed strokes and
        /// the live stroke are drawn by different views.
        /// </summary>
        public void Undo()
        {
            var lastPath = _paths.LastOrDefault();

            if(lastPath != null)
            {
                _paths.RemoveAt(_paths.Count - 1);
            }

            var lastColor = _colors.LastOrDefault();

            if(lastColor != default)
            {
                _colors.RemoveAt(_colors.Count - 1);
            }

            CurrentPath = new Path();

            Invalidate();
            _canvasView?.Invalidate();
        }

        /// <summary>
        /// Disposes the native paths and points before emptying the lists, removes the background
        /// and releases the shown bitmap. Setting the not-empty flag to false raises IsEmptyChanged
        /// if content was present.
        /// </summary>
        public void Clear()
        {
            foreach(var path in _paths)
            {
                path.Dispose();
            }

            foreach(var point in _currentPoints)
            {
                point.Dispose();
            }

            _paths.Clear();
            _colors.Clear();
            _currentPoints.Clear();
            CurrentPath?.Dispose();
            CurrentPath = new Path();
            _backgroundImageView.SetImageBitmap(null);

            _canvasView?.Invalidate();

            _currentBitmap?.Dispose();
            _currentBitmap = null;

            Invalidate();

            IsNotEmpty = false;
        }

        /// <summary>
        /// Records the path so a later gallery save writes back to the same file. The decoded image
        /// is resized to the screen before it is shown.
        /// </summary>
        public async Task PreLoadImageAsync(string fileName)
        {
            _fileName = fileName;

            Bitmap image = await BitmapFactory.DecodeFileAsync(fileName);

            await SetBackgroundImageFromBitmapAsync(image);
        }

        /// <summary>
        /// Decodes in memory and shows the image without screen resizing. Bytes that do not decode
        /// give a null bitmap, which SetBackgroundImageFromBitmap ignores.
        /// </summary>
        public void PreLoadImage(byte[] imageBytes)
        {
            Bitmap image = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);

            SetBackgroundImageFromBitmap(image, false);
        }

        /// <summary>
        /// Returns at once without an unstamped original. The flag flips in finally, so it changes
        /// even if adding or removing the stamp throws.
        /// </summary>
        public async Task ToggleTimeStampAsync()
        {
            if(_originalImage == null)
            {
                return;
            }

            if(_isAddedTimeStamp)
            {
                try
                {
                    RemoveTimeStamp(_originalImage);
                }
                finally
                {
                    _isAddedTimeStamp = false;
                }
            }
            else
            {
                try
                {
                    await AddTimeStampAsync(_originalImage);
                }
                finally
                {
                    _isAddedTimeStamp = true;
                }
            }
        }

        /// <summary>
        /// Shows the gesture layer so camera gestures reach it. While _inCameraPreviewMode is set,
        /// the touch handlers and DispatchDraw skip strokes.
        /// </summary>
        public void StartPreview()
        {
            _inCameraPreviewMode = true;

            _textureView.Helper.StartPreview(false);

            //we need enable the view with gesture, otherwise it cannot detect touch
            _cameraGestureView.Visibility = ViewStates.Visible;

            PostInvalidate();
        }

        /// <summary>
        /// Clears preview mode before stopping the camera so the next redraw includes strokes
        /// again, then hides the gesture layer.
        /// </summary>
        public void EndPreview()
        {
            _inCameraPreviewMode = false;

            PostInvalidate();

            _textureView.Helper.StopPreview();

            _cameraGestureView.Visibility = ViewStates.Gone;
        }

        public void RotateCamera()
        {
            _textureView.Helper.StartPreview(true);
        }

        public void ToggleFlash(bool flashOn)
        {
            _textureView.Helper.ToggleFlash(flashOn);
        }

        /// <summary>
        /// Takes a photo, clears the shown image, applies the orientation reported with the photo
        /// and shows the result without resizing. Preview ends whether or not decoding succeeded,
        /// and the return value says whether a bitmap was decoded.
        /// </summary>
        public async Task<bool> CapturePhotoAsync()
        {
            PhotoData photoData = await _textureView.Helper.TakePhotoAsync();

            _backgroundImageView.SetImageBitmap(null);

            Bitmap image = await FixOrientationIfNeededAsync(photoData.Stream, photoData.Orientation);

            if(image != null)
            {
                await SetBackgroundImageFromBitmapAsync(image, false);

                IsNotEmpty = true;
            }

            EndPreview();

            return image != null;
        }

        /// <summary>
        /// Flattens the current view, writes it to the pictures folder and keeps the returned path.
        /// An empty string comes back when permission is denied or there is no image.
        /// </summary>
        public async Task SaveToGalleryAsync()
        {
            Bitmap image = CaptureImage();

            _fileName = await PermanentSavePictureAsync(image);
        }

        /// <summary>
        /// Camera files contribute EXIF coordinates to _geo; gallery files do not.
        /// SetBackgroundImageFromBitmapAsync reassigns _originalImage to the resized bitmap for
        /// camera files, and gallery images then clear it, so they cannot be stamped.
        /// </summary>
        public async Task SetBackgroundImageFromFileAsync(FileResult file, bool isFromGallery)
        {
            if(file == null)
            {
                return;
            }

            bool isFromCamera = !isFromGallery;

            if(isFromCamera)
            {
                SetGeoFromImage(file);
            }

            Bitmap fixedImage = await FixOrientationIfNeededAsync(file);

            _originalImage = isFromCamera ? fixedImage : null;
            await SetBackgroundImageFromBitmapAsync(fixedImage);

            if(isFromGallery)
            {
                _originalImage = null;
            }

            IsNotEmpty = fixedImage != null;
        }

        public void SetDrawMode(DrawMode mode)
        {
            _drawMode = mode;
        }

        public void SetStrokeColor(Color strokeColor)
        {
            StrokeColor = strokeColor;
        }

        public void SetMaxImageSize(int maxImageSize)
        {
            _maxImageSize = maxImageSize;
        }

        public void SetImageStoredInDeviceGallery(bool isStoredInDeviceGallery)
        {
            _imageStoredInDeviceGallery = isStoredInDeviceGallery;
        }

        public void SetImageNotInDatabase(bool imageNotInGallery)
        {
            _imageNotInDatabase = imageNotInGallery;
        }

        /// <summary>
        /// When images are kept in the gallery, the file is saved first and its path returned. When
        /// the image is not stored in the database, the byte array is empty, although the image is
        /// still encoded.
        /// </summary>
        public async Task<SketchInfo> GetSketchInfoAsync()
        {
            Bitmap image = CaptureImage();

            if(_imageStoredInDeviceGallery)
            {
                _fileName = await PermanentSavePictureAsync(image);
            }

            byte[] imageBytes = await GetBytesFromBitmapAsync(image);
            return new SketchInfo
            (
                _imageStoredInDeviceGallery ? _fileName : string.Empty,
                _imageNotInDatabase ? Array.Empty<byte>() : imageBytes,
                _geo
            );
        }

        /// <summary>
        /// In preview mode the children, including the gesture layer, receive touches instead of
        /// this view.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if(_inCameraPreviewMode)
            {
                return false;
            }

            return base.OnInterceptTouchEvent(ev);
        }

        /// <summary>
        /// Every touch outside preview mode marks the pad as not empty. Down returns true so the
        /// following Move and Up events are delivered; unlisted actions return false.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            if(_inCameraPreviewMode)
            {
                return false;
            }

            IsNotEmpty = true;

            switch(e.Action)
            {
                case MotionEventActions.Down:
                    HandleTouchDown(e);
                    return true;

                case MotionEventActions.Move:
                    HandleMoveTouch(e);
                    break;

                case MotionEventActions.Up:
                    HandleTouchUp();
                    break;

                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Children draw first, then committed strokes go over them. The transparent fill leaves
        /// the children visible.
        /// </summary>
        protected override void DispatchDraw(Canvas canvas)
        {
            base.DispatchDraw(canvas);

            if(_inCameraPreviewMode)
            {
                return;
            }

            DrawStrokesOnCanvas(canvas, Color.Transparent, false);
        }

        /// <summary>
        /// Releases the native paths, the shared paint, child views and bitmaps, and unsubscribes
        /// from the camera helper, then calls the base dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            foreach(var path in _paths)
            {
                path.Dispose();
            }

            _paths.Clear();
            _colors.Clear();
            _currentPoints.Clear();
            _paint?.Dispose();

            if(_currentPoints != null)
            {
                foreach(PointF point in _currentPoints)
                {
                    point.Dispose();
                }

                _currentPoints.Clear();
                _currentPoints = null;
            }

            _canvasView?.Dispose();
            _canvasView = null;

            _backgroundImageView?.Dispose();
            _backgroundImageView = null;

            _startPoint?.Dispose();
            _startPoint = null;
            _currentPath?.Dispose();
            _currentPath = null;

            _cameraGestureView?.SetOnTouchListener(null);
            _cameraGestureView?.Dispose();
            _cameraGestureView = null;

            if(_textureView != null)
            {
                if(_textureView.Helper != null)
                {
                    _textureView.Helper.MaxZoomChanged -= OnMaxZoomChanged;
                }
                _textureView.Dispose();
                _textureView = null;
            }

            _currentBitmap?.Dispose();
            _currentBitmap = null;

            _originalImage?.Dispose();
            _originalImage = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Line and circle modes only remember the start and rebuild the shape on each move.
        /// Freehand starts the path at the touch and begins a fresh point list.
        /// </summary>
        private void HandleTouchDown(MotionEvent motionEvent)
        {
            var x = motionEvent.GetX();
            var y = motionEvent.GetY();
            var point = new PointF(x, y);

            if(_drawMode == DrawMode.Line || _drawMode == DrawMode.Circle)
            {
                _startPoint = point;
                CurrentPath = new Path();
            }
            else
            {
                CurrentPath = new Path();
                CurrentPath.MoveTo(x, y);
                _currentPoints.Clear();
                _currentPoints.Add(point);
            }
        }

        /// <summary>
        /// Each move redraws only the canvas view, which shows the in-progress path.
        /// </summary>
        private void HandleMoveTouch(MotionEvent motionEvent)
        {
            var currentPoint = new PointF(motionEvent.GetX(), motionEvent.GetY());

            switch(_drawMode)
            {
                case DrawMode.Freehand:
                    // Historical samples batched into this event are added first, so fast strokes
                    // keep their shape.
                    for(var i = 0; i < motionEvent.HistorySize; i++)
                    {
                        var x = motionEvent.GetHistoricalX(i);
                        var y = motionEvent.GetHistoricalY(i);

                        var historicalPoint = new PointF(x, y);
                        CurrentPath.LineTo(x, y);
                        _currentPoints.Add(historicalPoint);
                    }

                    CurrentPath.LineTo(currentPoint.X, currentPoint.Y);
                    _currentPoints.Add(currentPoint);

                    break;

                // The line is rebuilt from the start point on every move, with a two-stroke arrow
                // head at the end point.
                case DrawMode.Line:
                    CurrentPath = new Path();
                    var endPoint = new PointF(currentPoint.X, currentPoint.Y);

                    CurrentPath.MoveTo(_startPoint.X, _startPoint.Y);
                    CurrentPath.LineTo(endPoint.X, endPoint.Y);

                    var dirRadians = PointPairToBearingDegrees(_startPoint, endPoint);
                    // Barb length is a tenth of the line length. For a line from (0,0) to (100,0),
                    // the angle is 0 and each barb is 10 long.
                    var lineSize = (float)Math.Sqrt(((endPoint.X - _startPoint.X) * (endPoint.X - _startPoint.X))
                                                    + ((endPoint.Y - _startPoint.Y) * (endPoint.Y - _startPoint.Y))) / 10f;
                    // The first barb runs back from the end at the line angle minus 0.2617
                    // radians; in the example it ends near (90.34, 2.59).
                    var cosDir = (float)Math.Cos(dirRadians - 0.2617f);
                    var sinDir = (float)Math.Sin(dirRadians - 0.2617f);

                    float x2 = endPoint.X, y2 = endPoint.Y;

                    var arrow1X = x2 - (lineSize * cosDir);
                    var arrow1Y = y2 - (lineSize * sinDir);
                    var arrow1 = new PointF(arrow1X, arrow1Y);
                    CurrentPath.LineTo(arrow1.X, arrow1.Y);

                    // The second barb uses the angle plus 0.216 radians and ends near (90.23,
                    // -2.14). The path moves back to the end point before drawing it.
                    var cosArrow2Dir = (float)Math.Cos(dirRadians + 0.216f);
                    var sinArrow2Dir = (float)Math.Sin(dirRadians + 0.216f);

                    var arrow2X = x2 - (lineSize * cosArrow2Dir);
                    arrow1Y = y2 - (lineSize * sinArrow2Dir);
                    arrow1 = new PointF(arrow2X, arrow1Y);

                    CurrentPath.MoveTo(endPoint.X, endPoint.Y);
                    CurrentPath.LineTo(arrow1.X, arrow1.Y);

                    break;

                // Every other mode draws a circle centred on the start, with radius equal to the
                // distance to the finger. Start (0,0) and finger (30,40) give radius 50.
                default:
                    CurrentPath = new Path();

                    var xDist = (float)(currentPoint.X - (double)_startPoint.X);
                    var yDist = (float)(currentPoint.Y - (double)_startPoint.Y);
                    var radius = (float)Math.Sqrt((xDist * xDist) + (yDist * yDist));
                    CurrentPath.AddCircle(_startPoint.X, _startPoint.Y, radius, Path.Direction.Ccw);
                    break;
            }

            _canvasView?.Invalidate();
        }

        /// <summary>
        /// Freehand strokes are replaced by their smoothed version, which also replaces the point
        /// list. In other modes an empty path, such as from a tap without movement, is not
        /// committed.
        /// </summary>
        private void HandleTouchUp()
        {
            if(_drawMode == DrawMode.Freehand)
            {
                CurrentPath = SmoothedPathWithGranularity(20, out _currentPoints);
            }
            else if(CurrentPath.IsEmpty)
            {
                return;
            }

            _paths.Add(CurrentPath);
            _colors.Add(_strokeColor);

            PostInvalidate();
            _canvasView?.Invalidate();
        }

        /// <summary>
        /// Sets the paint colour per stroke from the parallel colour list. With cropping, each path
        /// is copied and shifted by the crop's left and top so it lines up with a bitmap starting
        /// at the crop corner; the stored paths are left unchanged.
        /// </summary>
        private void DrawStrokesOnCanvas(Canvas canvas, Color fillColor, bool shouldCrop, RectF croppedRectangle = null)
        {
            canvas.DrawColor(ColorExtensions.ToAndroid(fillColor));

            for(var i = 0; i < _paths.Count; i++)
            {
                var path = _paths.ElementAtOrDefault(i);
                var color = _colors.ElementAtOrDefault(i);

                if(path != null)
                {
                    _paint.Color = ColorExtensions.ToAndroid(color);

                    Path transformedPath = path;

                    if(shouldCrop && croppedRectangle != null)
                    {
                        transformedPath = new Path(path);

                        var matrix = new Matrix();
                        matrix.SetTranslate(-croppedRectangle.Left, -croppedRectangle.Top);

                        transformedPath.Transform(matrix);
                    }

                    canvas.DrawPath(transformedPath, _paint);
                }
            }

            // Restores the current stroke colour because _paint is also the canvas view's paint.
            _paint.Color = ColorExtensions.ToAndroid(StrokeColor);
        }

        /// <summary>
        /// Returns the Atan2 angle of the vector from start to end in radians, which the arrow-head
        /// maths passes straight to Cos and Sin.
        /// </summary>
        private float PointPairToBearingDegrees(PointF startingPoint, PointF endingPoint)
        {
            PointF differencePoint = new PointF(endingPoint.X - startingPoint.X, endingPoint.Y - startingPoint.Y);

            return (float)Math.Atan2(differencePoint.Y, differencePoint.X);
        }

        /// <summary>
        /// Rebuilds the freehand stroke as a Catmull-Rom spline through the recorded points,
        /// sampling granularity - 1 points between each pair. Fewer than four points return the
        /// current path unchanged, with a copy of the points.
        /// </summary>
        private Path SmoothedPathWithGranularity(int granularity, out List<PointF> smoothedPoints)
        {
            List<PointF> interpolatedPoints = _currentPoints.ToList();
            smoothedPoints = new List<PointF>();

            //Need at least 4 points for the algorithm
            if(interpolatedPoints.Count < 4)
            {
                smoothedPoints = interpolatedPoints.ToList();
                return CurrentPath;
            }

            Path path = new Path();

            //Placeholder points at start/end to ensure curve passes through all points
            PointF first = interpolatedPoints.First();
            PointF last = interpolatedPoints.Last();

            // Duplicating the endpoints gives the first and last segments a neighbour on each
            // side, so the curve starts and ends on the real points.
            interpolatedPoints.Insert(0, first);
            interpolatedPoints.Add(last);

            path.MoveTo(first.X, first.Y);

            smoothedPoints.Add(first);

            // For n recorded points, the padded list holds n + 2 entries and this loop covers n -
            // 1 segments. With 4 points and granularity 20, the output holds 1 + 3 × 20 + 1 = 62
            // points.
            for(var t = 1; t < interpolatedPoints.Count - 2; t++)
            {
                PointF p0 = interpolatedPoints[t - 1];
                PointF p1 = interpolatedPoints[t];
                PointF p2 = interpolatedPoints[t + 1];
                PointF p3 = interpolatedPoints[t + 2];

                for(int g = 1; g < granularity; g++)
                {
                    // nt steps from 1/granularity to (granularity - 1)/granularity, which is 0.05
                    // to 0.95 for 20. The segment's end point p2 is added after this loop.
                    float nt = g * (1f / granularity);
                    float nt2 = nt * nt;
                    float nt3 = nt2 * nt;

                    PointF pout = new PointF();
                    pout.X = 0.5f * (((2f * p1.X) + ((p2.X - p0.X) * nt)) + (((((2f * p0.X) - (5f * p1.X)) + (4f * p2.X)) - p3.X) * nt2) + (((((3F * p1.X) - p0.X) - (3F * p2.X)) + p3.X) * nt3));
                    pout.Y = 0.5f * (((2f * p1.Y) + ((p2.Y - p0.Y) * nt)) + (((((2f * p0.Y) - (5f * p1.Y)) + (4f * p2.Y)) - p3.Y) * nt2) + (((((3F * p1.Y) - p0.Y) - (3F * p2.Y)) + p3.Y) * nt3));

                    path.LineTo(pout.X, pout.Y);
                    smoothedPoints.Add(pout);
                }

                path.LineTo(p2.X, p2.Y);
                smoothedPoints.Add(p2);
            }

            PointF last2 = last;
            path.LineTo(last2.X, last2.Y);
            smoothedPoints.Add(last2);

            return path;
        }

        /// <summary>
        /// Configures the paint as a round-capped stroke in the current colour before handing the
        /// same object to the canvas view. The starting empty path is set last, once _canvasView
        /// exists.
        /// </summary>
        private void Initialise()
        {
            _canvasView = new SketchPadCanvasView(Context);
            _backgroundImageView = new ImageView(Context);
            _backgroundImageView.SetScaleType(ImageView.ScaleType.FitCenter);

            _cameraGestureView = new View(Context)
            {
                Enabled = true,
                Clickable = true
            };

            _textureView = new AutofitTextureView(Context);

            // Forwards zoom limit changes from the camera helper to MaxZoomChanged subscribers;
            // Dispose removes this handler.
            _textureView.Helper.MaxZoomChanged += OnMaxZoomChanged;

            _textureView.Visibility = ViewStates.Gone;
            _cameraGestureView.Visibility = ViewStates.Gone;

            _paint.SetStyle(Paint.Style.Stroke);
            _paint.StrokeCap = Paint.Cap.Round;
            _paint.Color = ColorExtensions.ToAndroid(StrokeColor);
            _canvasView.Paint = _paint;

            var layoutParamsCanvasView = new LayoutParams(LayoutParams.FillParent, LayoutParams.FillParent);
            var layoutParamsBackgroundImageView = new LayoutParams(LayoutParams.FillParent, LayoutParams.FillParent);
            var layoutParamsTextureView = new LayoutParams(LayoutParams.FillParent, LayoutParams.FillParent);
            var layoutParamsCameraGestureView = new LayoutParams(LayoutParams.FillParent, LayoutParams.FillParent);

            AddView(_backgroundImageView, layoutParamsBackgroundImageView);
            AddView(_canvasView, layoutParamsCanvasView);
            AddView(_textureView, layoutParamsTextureView);
            AddView(_cameraGestureView, layoutParamsCameraGestureView);

            CurrentPath = new Path();
        }

        private void OnMaxZoomChanged(object sender, int maxZoom)
        {
            _maxZoomChangedEventSource.Raise(this, maxZoom);
        }

        /// <summary>
        /// Uses the last known position when it is known and otherwise asks for an accurate fix.
        /// Returns "latitude, longitude", or an empty string when neither source gives a known
        /// position.
        /// </summary>
        private async Task<string> GetGeoDataAsync()
        {
            var geoCoordinates = _lastKnownGeoProvider.LastKnownGeo;

            if(geoCoordinates == null || !geoCoordinates.IsKnown)
            {
                Result<Geolocation> geoLocationResult = await _accurateGeoProvider.GetGeoAsync(true);

                if(geoLocationResult.IsSuccess)
                {
                    geoCoordinates = geoLocationResult.Value;
                }
            }

            return geoCoordinates == null || !geoCoordinates.IsKnown ? string.Empty : $"{geoCoordinates.Latitude}, {geoCoordinates.Longitude}";
        }

        /// <summary>
        /// With resize, the screen-sized copy becomes the original and the input may be disposed by
        /// ResizeIfNeeded. Without resize, the input itself is kept and shown.
        /// </summary>
        private void SetBackgroundImageFromBitmap(Bitmap bitmap, bool resize)
        {
            if(bitmap == null)
            {
                return;
            }

            if(resize)
            {
                Bitmap resizedImage = ResizeIfNeeded(bitmap);
                _originalImage = resizedImage;
                SetBackgroundImage(resizedImage);
            }
            else
            {
                _originalImage = bitmap;
                SetBackgroundImage(_originalImage);
            }
        }

        /// <summary>
        /// Runs the resizing and rotation on a worker thread; SetBackgroundImage posts the view
        /// update back to the main thread.
        /// </summary>
        private async Task SetBackgroundImageFromBitmapAsync(Bitmap bitmap, bool resize = true)
        {
            if(bitmap == null)
            {
                return;
            }

            await Task.Run(() => SetBackgroundImageFromBitmap(bitmap, resize));
        }

        /// <summary>
        /// The ImageView update is posted to the main thread because this can run inside Task.Run.
        /// _currentBitmap keeps the unrotated bitmap, not the displayed one.
        /// </summary>
        private void SetBackgroundImage(Bitmap bitmap)
        {
            if(bitmap == null)
            {
                return;
            }

            (bool isRotated, Bitmap rotatedImage) = BitmapHelpers.RotateBitmapToPortrait(bitmap);

            MainThread.BeginInvokeOnMainThread
            (
                () =>
                {
                    _backgroundImageView.SetImageBitmap(rotatedImage);
                }
            );

            _currentBitmap = bitmap;
        }

        /// <summary>
        /// Scales to the longer screen side reported by App, for example 2340 on a 1080 by 2340
        /// screen. The finally disposes the input only when a different bitmap was produced, so
        /// callers must not reuse the input in that case.
        /// </summary>
        private Bitmap ResizeIfNeeded(Bitmap bitmap)
        {
            if(bitmap == null)
            {
                return null;
            }

            Bitmap resizedImage = bitmap;

            try
            {
                Point size = new Point();
                Platform.CurrentActivity.WindowManager?.DefaultDisplay?.GetSize(size);

                DisplayMetrics displayMetrics = new DisplayMetrics();
                Platform.CurrentActivity.WindowManager?.DefaultDisplay?.GetMetrics(displayMetrics);

                int screenMax = (int)Math.Max(App.DisplayScreenHeight, App.DisplayScreenWidth);

                resizedImage = bitmap.GetResizedBitmap(screenMax);

                return resizedImage;
            }
            finally
            {
                if(resizedImage != bitmap)
                {
                    bitmap.Dispose();
                }
            }
        }

        /// <summary>
        /// Encodes as PNG into memory. PNG is lossless, so the quality argument has no effect. A
        /// null input gives null.
        /// </summary>
        private async Task<byte[]> GetBytesFromBitmapAsync(Bitmap image)
        {
            if(image == null)
            {
                return null;
            }

            using(var memoryStream = new MemoryStream())
            {
                await image.CompressAsync(Bitmap.CompressFormat.Png, 0, memoryStream);
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Only a Denied result shows the alert and stops. A new name under the public Pictures
        /// folder is built only when no file name is set, so later saves write to the same file.
        /// The media scan broadcast lets the gallery index the written file.
        /// </summary>
        private async Task<string> PermanentSavePictureAsync(Bitmap image) //Saves the picture to the device
        {
            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();

            if(status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.StorageWrite>();
            }

            if(status == PermissionStatus.Denied)
            {
                await App.Current.MainPage.DisplayAlert("Storage Permission Denied", "Please enable the storage permission for VelteRio in your 'Settings' App", "Okay");
                return string.Empty;
            }

            if(image == null)
            {
                return string.Empty;
            }

            if(string.IsNullOrEmpty(_fileName))
            {
                // The "u" format gives a sortable date and time. Removing colons and spaces leaves
                // a name without those characters in the file path.
                var filenameTimeStamp = string.Format
                (
                    FileNamePattern,
                    DateTime
                        .Now
                        .ToString("u")
                        .Replace(":", string.Empty)
                        .Replace(" ", string.Empty)
                );

                var androidDocumentsDirectory = global::Android.OS.Environment.GetExternalStoragePublicDirectory(global::Android.OS.Environment.DirectoryPictures);

                _fileName = System.IO.Path.Combine(androidDocumentsDirectory.Path, filenameTimeStamp);
            }

            using(var fileStream = new FileStream(_fileName,FileMode.OpenOrCreate,FileAccess.Write,FileShare.None))
            {
                try
                {
                    await image.CompressAsync(Bitmap.CompressFormat.Png, 100, fileStream);
                }
                finally
                {
                     fileStream.Close();
                }
            }

            var mediaScanIntent = new Intent("android.intent.action.MEDIA_SCANNER_SCAN_FILE");
            var contentUri = global::Android.Net.Uri.FromFile(new Java.IO.File(_fileName));

            mediaScanIntent.SetData(contentUri);
            Platform.CurrentActivity.SendBroadcast(mediaScanIntent);

            return _fileName;
        }

        /// <summary>
        /// With strokes, the whole view (children and strokes) is drawn into a bitmap of the view's
        /// current size, so the view must already be laid out. Without strokes the last background
        /// bitmap is used, which can be null. The result is then limited to _maxImageSize.
        /// </summary>
        private Bitmap CaptureImage()
        {
            Bitmap image;

            var paths = _paths.ToList();

            if(paths.Any())
            {
                image = Bitmap.CreateBitmap(Width, Height, Bitmap.Config.Argb8888);

                var canvas = new Canvas(image);
                Draw(canvas);
            }
            else
            {
                image = _currentBitmap;
            }

            return ResizeBitmap(image, _maxImageSize);
        }

        /// <summary>
        /// Zero means no limit; any other size is passed to the GetResizedBitmap extension.
        /// </summary>
        private Bitmap ResizeBitmap(Bitmap bitmap, int maxSize)
        {
            if(bitmap == null)
            {
                return null;
            }
            
            if(maxSize == 0)
            {
                return bitmap;
            }

            return bitmap.GetResizedBitmap(maxSize);
        }

        /// <summary>
        /// Reads EXIF latitude and longitude from the file. When they are absent or
        /// Geolocation.Create fails, _geo becomes empty.
        /// </summary>
        private void SetGeoFromImage(FileResult file)
        {
            var exif = new ExifInterface(file.FullPath);

            var latLong = new float[2];
            var hasLatLong = exif.GetLatLong(latLong);

            if(hasLatLong)
            {
                Geolocation
                        .Create(latLong[0], latLong[1])
                        .Map(x => x.GetFormattedString())
                        .Tap(x => _geo = x)
                        .OnFailure(_=> _geo = "");

                return;
            }

            _geo = "";
        }

        /// <summary>
        /// Opens the file and passes the stream on; a null stream or Stream.Null gives no bitmap.
        /// </summary>
        private async Task<Bitmap> FixOrientationIfNeededAsync(FileResult file)
        {
            if(file == null)
            {
                return null;
            }

            Stream stream = await file.OpenReadAsync();
            
            if(stream == null || stream == Stream.Null)
            {
                return null;
            }

            return await FixOrientationIfNeededAsync(stream);
        }

        /// <summary>
        /// When no orientation is supplied, it comes from the EXIF orientation tag. A stream that
        /// cannot seek is first copied to memory so it can be read for EXIF and then rewound for
        /// decoding. A missing tag reads as 0, which matches no case and leaves the bitmap as
        /// decoded.
        /// </summary>
        private async Task<Bitmap> FixOrientationIfNeededAsync(Stream stream, Orientation? orientation = null)
        {
            if(stream == null || stream == Stream.Null)
            {
                return null;
            }

            if(stream.CanSeek)
            {
                stream.Seek(0, SeekOrigin.Begin);
            }

            if(orientation == null)
            {
                if(!stream.CanSeek)
                {
                    var memoryStream = new MemoryStream();
                    await stream.CopyToAsync(memoryStream);
                    stream = memoryStream;
                }

                stream.Seek(0, SeekOrigin.Begin);
                orientation = (Orientation)new ExifInterface(stream).GetAttributeInt(ExifInterface.TagOrientation, 0);
                stream.Seek(0, SeekOrigin.Begin);
            }

            Bitmap bitmap = await BitmapFactory.DecodeStreamAsync(stream);

            if(bitmap == null)
            {
                return null;
            }

            Orientation orientationInfo = orientation ?? (Orientation)new ExifInterface(stream).GetAttributeInt(ExifInterface.TagOrientation, 0);

            var matrix = new Matrix();

            bool shouldRotateImage = false;

            switch(orientationInfo)
            {
                case Orientation.Rotate90:
                    shouldRotateImage = true;
                    matrix.PostRotate(90);
                    break;

                case Orientation.Rotate180:
                    shouldRotateImage = true;
                    matrix.PostRotate(180);
                    break;

                case Orientation.Rotate270:
                    shouldRotateImage = true;
                    matrix.PostRotate(270);
                    break;

                case Orientation.FlipHorizontal:
                    shouldRotateImage = true;
                    matrix.PostScale(-1, 1);
                    break;

                case Orientation.FlipVertical:
                    shouldRotateImage = true;
                    matrix.PostScale(-1, -1);
                    break;

                case Orientation.Transpose:
                    shouldRotateImage = true;
                    matrix.PostScale(-1, 1);
                    matrix.PostRotate(270);
                    break;

                case Orientation.Transverse:
                    shouldRotateImage = true;
                    matrix.PostScale(-1, 1);
                    matrix.PostRotate(90);
                    break;
            }

            // A transformed copy is made with filtering, and the decoded bitmap is recycled and
            // disposed, so only the returned bitmap stays usable.
            if(shouldRotateImage)
            {
                var rotatedBitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);

                bitmap.Recycle();
                bitmap.Dispose();

                return rotatedBitmap;
            }

            return bitmap;
        }

        /// <summary>
        /// Shows the stored original again in place of the stamped copy.
        /// </summary>
        private void RemoveTimeStamp(Bitmap originalImage)
        {
            SetBackgroundImage(originalImage);
        }

        /// <summary>
        /// Draws on a mutable copy so the original stays clean for RemoveTimeStamp. The copy is
        /// disposed in finally only when it was not handed to SetBackgroundImage.
        /// </summary>
        private async Task AddTimeStampAsync(Bitmap originalBitmap)
        {
            if(originalBitmap == null)
            {
                return;
            }

            Bitmap.Config bitmapConfig = originalBitmap.GetConfig();

            Bitmap bitmap = originalBitmap.Copy(bitmapConfig, true);

            if(bitmap == null)
            {
                return;
            }

            // The stamp uses the current culture's long date and long time patterns and the
            // device's local time.
            DateTimeFormatInfo formatInfo = DateTimeFormatInfo.CurrentInfo ?? CultureInfo.InvariantCulture.DateTimeFormat;

            string dateFormatPattern = formatInfo.LongDatePattern;
            string timeFormatPattern = formatInfo.LongTimePattern;

            DateTime localTimestamp = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, TimeZoneInfo.Local);
            var time = localTimestamp.ToString($"{dateFormatPattern} {timeFormatPattern}");

            var geoData = string.IsNullOrEmpty(_geo) ? await _getGeoDataTask : _geo;

            // Margins are 1% of the shorter side. On a 1000 by 2000 image, h1v1 is 10, the text
            // width h2 is 980 and the text size is 980 × 0.04 = 39.2.
            var h1 = bitmap.Width * 0.01f;
            var v1 = bitmap.Height * 0.01f;
            var h1v1 = Math.Min(h1, v1);
            var h2 = bitmap.Width - (2 * h1v1);
            var v2 = bitmap.Height - (2 * h1v1);
            var textSize = Math.Min(h2, v2) * 0.04f;

            var textPaint = new TextPaint
            {
                AntiAlias = true,
                Color = ColorExtensions.ToAndroid(Color.White),
                TextSize = textSize
            };

            global::Android.Graphics.Color linearLayoutBackgroundColor = ColorExtensions.ToAndroid(Color.Black.MultiplyAlpha(0.4));

            // Paint for the surrounding space
            var backGroundPaint = new Paint
            {
                Color = linearLayoutBackgroundColor,
                AntiAlias = true
            };

            try
            {
                int textHeight;

                // The layout only measures the height of the text wrapped to the margin width;
                // DrawText later draws the text as a single line.
                using(var staticLayout = new StaticLayout(time, textPaint, (int)h2, global::Android.Text.Layout.Alignment.AlignNormal, 0, 0, true))
                {
                   textHeight = staticLayout.Height;
                }

                // The dark band holds the time line with a margin above and below, plus one more
                // line and margin when coordinates are present.
                var bottomSection = textHeight + (2 * h1v1);

                //add height for geo location
                if(!string.IsNullOrEmpty(geoData))
                {
                    bottomSection += textHeight + h1v1;
                }

                var canvas = new Canvas(bitmap);

                var paint = new Paint();
                canvas.DrawBitmap(bitmap, 0, 0, paint);

                var srcHeight = (int)(bitmap.Height - bottomSection);

                // Rectangle surrounding the text (just in case there are transparent areas)
                var rect = new Rect(0, srcHeight, bitmap.Width, bitmap.Height);
                canvas.DrawRect(rect, backGroundPaint);

                // Display text inside the box
                float xAxis = h1v1;
                // DrawText positions text by its baseline, so the first baseline sits one margin
                // and one text height below the band's top; the coordinates line goes a margin and
                // a text height lower.
                float yAxis = srcHeight + h1v1 + textHeight;

                canvas.DrawText(time, xAxis, yAxis, textPaint);

                if(!string.IsNullOrEmpty(geoData))
                {
                    var geoLocation = $"GPS: {geoData}";
                    yAxis = yAxis + h1v1 + textHeight;

                    canvas.DrawText(geoLocation, xAxis, yAxis, textPaint);
                }

                SetBackgroundImage(bitmap);
            }
            finally
            {
                if(_currentBitmap != bitmap)
                {
                    bitmap.Dispose();
                }
                textPaint.Dispose();
                backGroundPaint.Dispose();
            }
        }

        /// <summary>
        /// Forwards the zoom value to the camera helper and does nothing when the texture view or
        /// helper is absent.
        /// </summary>
        public void Zoom(double zoom)
        {
            _textureView?.Helper?.SetZoom(zoom);
        }
    }
}
