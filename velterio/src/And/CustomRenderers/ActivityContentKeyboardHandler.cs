/*
 * Keeps an activity's root content view clear of the soft keyboard by padding it instead of
 * relying on the window resize. The constructor asks for AdjustResize, finds the content frame,
 * installs an inset listener that caches the latest WindowInsets, and subscribes to global layout.
 * On each layout pass it compares the visible display frame height with the last one and, when it
 * changed, sets top padding to the cached status-bar inset and bottom padding to the height hidden
 * below the visible frame. One shared instance is kept through InitialiseKeyboardHandler, and
 * disposal unhooks both listeners once.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Object = Java.Lang.Object;
using View = Android.Views.View;

namespace velterio.And.CustomRenderers
{
    public class ActivityContentKeyboardHandler : Java.Lang.Object
    {
        /// <summary>
        /// Weak so the handler does not keep the activity alive; once it is collected, resizing
        /// stops and AvailableHeight returns 0.
        /// </summary>
        private readonly WeakReference<Activity> _activity;
        private View _contentView;
        /// <summary>
        /// Starts at 0, so the first layout pass with a non-zero visible height always applies
        /// padding.
        /// </summary>
        private int _previousScreenVisibleHeight = 0;
        /// <summary>
        /// Filled lazily on first use and then reused; it is never recomputed for this handler.
        /// </summary>
        private int? _screenHeight;
        /// <summary>
        /// Last insets delivered by InsetListener; the only source of the status-bar height.
        /// </summary>
        private WindowInsets _previousInsets = null;
        private InsetListener _insetListener = null;

        private static ActivityContentKeyboardHandler _sharedActivityContentKeyboardHandler;

        public static void InitialiseKeyboardHandler(Activity activity)
        {
            // Releases the earlier handler's listeners on its content view before a new one is
            // attached.
            _sharedActivityContentKeyboardHandler?.Dispose();
            
            _sharedActivityContentKeyboardHandler = 
                new ActivityContentKeyboardHandler(activity);
        }

        public ActivityContentKeyboardHandler(Activity activity)
        {
            // Null-conditional so a null activity or window skips the mode change; the constructor
            // then returns with no listeners attached.
            activity?.Window?.SetSoftInputMode(SoftInput.AdjustResize);

            if (activity == null) return;

            _activity = new WeakReference<Activity>(activity);

            // android.R.id.content is the frame that holds the activity's own layout, so padding
            // it moves the whole page.
            _contentView = activity.FindViewById(global::Android.Resource.Id.Content);

            AddInsetListener(_contentView);

            if (_contentView.ViewTreeObserver != null)
            {
                _contentView.ViewTreeObserver.GlobalLayout += OnGlobalLayout;                
            }
        }

        /// <summary>
        /// Used by the Xamarin.Android runtime to wrap an existing Java peer; no listeners or
        /// fields are set up.
        /// </summary>
        public ActivityContentKeyboardHandler(IntPtr handle, JniHandleOwnership ownership): base(handle, ownership)
        {
        }

        private void AddInsetListener(View contentView)
        {
            if (_insetListener == null)
            {
                _insetListener = new InsetListener(this);               
            }

            contentView.SetOnApplyWindowInsetsListener(_insetListener);
            // LayoutStable and LayoutFullscreen let content draw under the status bar, which is
            // why ApplyPadding adds the status-bar inset as top padding.
            contentView.SystemUiVisibility = (StatusBarVisibility)(SystemUiFlags.LayoutStable | SystemUiFlags.LayoutFullscreen);
        }

        /// <summary>
        /// Cleanup is shared with Dispose; DisposeInternal's _disposed flag makes the second call a
        /// no-op.
        /// </summary>
        ~ActivityContentKeyboardHandler()
        {
            DisposeInternal();
            GC.SuppressFinalize(this);
        }
        
        /// <summary>
        /// Own listeners are released before the base class releases the Java handle.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            DisposeInternal();
            base.Dispose(disposing);
        }

        private void OnGlobalLayout(object sender, EventArgs e)
        {
            if (_disposed)
            {
                return;
            }

            int keyboardHeight = GetKeyboardHeight();
            PossiblyResizeChildOfContent(keyboardHeight);
        }
        
        /// <summary>
        /// Full display height minus the content view's bottom edge without its padding, e.g.
        /// screen 2400, height 2400, bottom padding 900 gives 2400 - 1500 = 900.
        /// </summary>
        private int GetKeyboardHeight()
        {
            int screenHeight = _screenHeight ?? (_screenHeight = AvailableHeight()).Value;
            var contentViewBottom = _contentView.Height - _contentView.PaddingBottom;
            return screenHeight - contentViewBottom;
        }

        
        private void PossiblyResizeChildOfContent(int keyboardHeight)
        {
            if (!_activity.TryGetTarget(out var activity) || 
                _contentView?.RootView == null || _disposed)
            {
                return;
            }

            int screenHeight = _screenHeight ?? (_screenHeight = AvailableHeight()).Value;
            int usableHeightNow = GetScreenVisibleHeight();

            // ApplyPadding triggers another layout pass; this check keeps that pass from padding
            // again when the visible height is unchanged.
            if (usableHeightNow != _previousScreenVisibleHeight)
            {
                int totalScreenHeight = screenHeight;                
                // Example: screen 2400, keyboardHeight 0, visible 1400 gives hidden 1000, above
                // 2400/4 = 600, so bottom padding becomes 1000 - 80 with an 80 px status bar.
                var hiddenKeyboardHeight = totalScreenHeight - keyboardHeight - usableHeightNow;
                var statusBarHeight = GetStatusBarHeight();

                //heuristic to detect if the keyboard is visible.
                if (hiddenKeyboardHeight > totalScreenHeight / 4)
                {
                    //When the keyboard is shown on Android 11 the layout remains
                    //unchanged.  To get around this, we manually set the padding not just the
                    //height.  This causes the display to redraw.
                    ApplyPadding(top: statusBarHeight, bottom: hiddenKeyboardHeight - statusBarHeight);
                }
                else
                {
                    // Keyboard treated as hidden: bottom padding is cleared but the top inset is
                    // kept.
                    ApplyPadding(top: statusBarHeight, bottom: 0);
                }

                _previousScreenVisibleHeight = usableHeightNow;
            }
        }

        private void ApplyPadding(int top, int bottom)
        {
            //apply padding
            _contentView.SetPadding(left: 0, top: top, right: 0, bottom: bottom);
            
            // Forces a re-measure so the new padding takes effect on this pass.
            _contentView.RequestLayout();
        }
        
        /// <summary>
        /// Real metrics give the full physical display height including system bars; if the display
        /// is unavailable the metrics stay at their default.
        /// </summary>
        private int AvailableHeight()
        {
            if (_activity.TryGetTarget(out var activity))
            {
                DisplayMetrics metrics = new DisplayMetrics();
                activity.WindowManager?.DefaultDisplay?.GetRealMetrics(metrics);
                int result = metrics.HeightPixels;
                return result;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// The visible display frame excludes the area covered by the keyboard and system bars.
        /// </summary>
        private int GetScreenVisibleHeight()
        {
            if (_contentView == null) return 0;
            Rect r = new Rect();
            _contentView.GetWindowVisibleDisplayFrame(r);
            return r.Bottom - r.Top;
        }

        /// <summary>
        /// 0 until the inset listener has received insets at least once.
        /// </summary>
        private int GetStatusBarHeight()
        {
            return _previousInsets?.SystemWindowInsetTop ?? 0;
        }

        /// <summary>
        /// Both branches return the incoming insets unchanged; only the stored reference is
        /// updated.
        /// </summary>
        private WindowInsets GetWindowInsets(WindowInsets windowInsetsCompat)
        {
            if (_previousInsets == windowInsetsCompat)
            {
                return _previousInsets;
            }

            _previousInsets = windowInsetsCompat;
            return _previousInsets;
        }

        private bool _disposed = false;
        
        /// <summary>
        /// Runs at most once; after it, _contentView is null and the layout handlers return early
        /// on _disposed.
        /// </summary>
        private void DisposeInternal()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;

            if (_contentView?.ViewTreeObserver != null)
            {
                _contentView.ViewTreeObserver.GlobalLayout -= OnGlobalLayout;
            }

            _contentView?.SetOnApplyWindowInsetsListener(null);
            _contentView?.Dispose();
            _contentView = null;

            _previousInsets?.Dispose();
            _previousInsets = null;

            _insetListener?.Dispose();
            _insetListener = null;
        }

        /// <summary>
        /// Holds its parent weakly so the view, which keeps this listener, does not keep the
        /// handler alive.
        /// </summary>
        private class InsetListener : Object, View.IOnApplyWindowInsetsListener
        {
            private readonly WeakReference<ActivityContentKeyboardHandler> _parent;

            public InsetListener(ActivityContentKeyboardHandler parent)
            {
                _parent = new WeakReference<ActivityContentKeyboardHandler>(parent);
            }

            public InsetListener(IntPtr handle, JniHandleOwnership ownership): base(handle,
                ownership)
            {
            }

            /// <summary>
            /// When the handler has been collected, insets pass through untouched.
            /// </summary>
            public WindowInsets OnApplyWindowInsets(View v, WindowInsets insets)
            {
                if (_parent.TryGetTarget(out var target))
                {
                    return target.GetWindowInsets(insets);
                }

                return insets;
            }
        }
    }
}
