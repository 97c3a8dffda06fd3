/*
 * Adds an eye icon to the right of an Android entry that shows a password in clear only while the
 * icon is held. OnAttached places the icon and installs a touch listener. The listener forwards
 * Down, Up and Cancel to ValidateTouchEvent, which hit-tests the icon and calls
 * RaiseRightButtonTapped to switch the transformation and the icon. _isRevealed links a press to
 * its release, so the text is masked again when the finger lifts.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using velterio.Android.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Xamarin.Forms.Color;

namespace velterio.Android.Effects
{
    public class PasswordEntryEffect : PlatformEffect
    {
        /// <summary>
        /// Each effect instance loads and scales its own pair of icons; OnDetached disposes them.
        /// </summary>
        private readonly Drawable _showPwdDrawable = GetDrawable(Resource.Drawable.show_password_icon);
        private readonly Drawable _hidePwdDrawable = GetDrawable(Resource.Drawable.hide_password_icon);

        private const float IconSize = 18.0f;

        private TouchListener _touchListener;

        private bool _isRevealed;

        private static Drawable GetDrawable(int resourceId)
        {
            // IconSize in dp converted to pixels and truncated; the result is the target passed to
            // SetMaxSize.
            var size = (int) IconSize.DpToPx();
            var drawable = new WrappedDrawable(global::Android.App.Application.Context.GetDrawable(resourceId));
            drawable.SetMaxSize(size);
            return drawable;
        }

        protected override void OnAttached()
        {
            if (Control is FormsEditText formsEditText)
            {
                // The ??= keeps a single listener if OnAttached runs again without an OnDetached
                // in between.
                _touchListener ??= new TouchListener(this);
                AddRelevantDrawable();
                formsEditText.SetOnTouchListener(_touchListener);
            }
        }

        protected override void OnDetached()
        {
            if (Control is FormsEditText formsEditText)
            {
                formsEditText.SetOnTouchListener(null);
                _touchListener?.Dispose();
                _touchListener = null;
                formsEditText.SetCompoundDrawablesWithIntrinsicBounds(null, null, null, null);
                _hidePwdDrawable?.Dispose();
                _showPwdDrawable?.Dispose();
            }
        }

        private void AddRelevantDrawable()
        {
            if (Element is Entry formsEditText)
            {
                var isPassword = formsEditText.IsPassword;
                if (Control is FormsEditText control)
                {
                    // A field that masks its text shows the show icon, otherwise the hide icon;
                    // ValidateTouchEvent measures the same icon to size the hit area.
                    var drawableToSet = isPassword ? _showPwdDrawable : _hidePwdDrawable;
                    control.SetCompoundDrawablesWithIntrinsicBounds(null, null, drawableToSet, null);
                }
            }
        }

        private void RaiseRightButtonTapped(bool touchedDown)
        {
            if (Control is FormsEditText control)
            {
                var drawableToSet = touchedDown ? _hidePwdDrawable : _showPwdDrawable;
                _isRevealed = touchedDown;
                // A null transformation shows the text in clear; a new
                // PasswordTransformationMethod masks it again.
                control.TransformationMethod = touchedDown ? null : new PasswordTransformationMethod();
                // Puts the caret after the last character, or at 0 when the text is null.
                control.SetSelection(control.Text?.Length ?? 0);
                control.SetCompoundDrawablesWithIntrinsicBounds(null, null, drawableToSet, null);
            }
        }

        private class TouchListener : Java.Lang.Object, global::Android.Views.View.IOnTouchListener
        {
            /// <summary>
            /// Held weakly so the Java-side listener does not keep the effect reachable; once the
            /// effect is collected, touches return false.
            /// </summary>
            private readonly WeakReference<PasswordEntryEffect> _parent;

            public TouchListener(PasswordEntryEffect parent)
            {
                _parent = new WeakReference<PasswordEntryEffect>(parent);
            }

            public TouchListener(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership)
            {
            }

            public bool OnTouch(global::Android.Views.View v, MotionEvent e)
            {
                var action = e.Action;

                // Only Down, Up and Cancel are handled; Move falls through and leaves the field
                // in its current state.
                if ((action == MotionEventActions.Down || action == MotionEventActions.Up ||
                     action == MotionEventActions.Cancel) &&
                    _parent.TryGetTarget(out var effect))
                {
                    return effect.ValidateTouchEvent(e.RawX, action == global::Android.Views.MotionEventActions.Down);
                }

                return false;
            }
        }

        private bool ValidateTouchEvent(float rawX, bool touchedDown)
        {
            if (Element is Entry entry && Control is FormsEditText control)
            {
                var drawableWidth = (entry.IsPassword ? _showPwdDrawable : _hidePwdDrawable)?.IntrinsicWidth ?? 0;
                // RawX is in screen coordinates, so it is compared to the view's right edge on
                // screen.
                var location = new int[2];
                control.GetLocationOnScreen(location);
                // Example: a view at screen x 100 with width 500 and an icon 36 wide gives a hit
                // zone of rawX above 564.
                var isRightHit = rawX > location[0] + control.Width - drawableWidth;

                // A press on the icon reveals the text. A release or cancel hides it, either over
                // the icon or anywhere while revealed, so sliding the finger off the icon still
                // restores masking.
                if (isRightHit || (!touchedDown && _isRevealed))
                {
                    RaiseRightButtonTapped(touchedDown);
                }
                // Returning true consumes the event, so touches on the icon do not reach the
                // EditText's own handling.
                return isRightHit;
            }
            return false;
        }

        private class WrappedDrawable : Drawable
        {
            private readonly Drawable _drawable;
            private readonly int _originalWidth;
            private readonly int _originalHeight;

            public WrappedDrawable(Drawable drawable)
            {
                _drawable = drawable;
                _originalWidth = _drawable.IntrinsicWidth;
                _originalHeight = _drawable.IntrinsicHeight;
            }

            /// <summary>
            /// With this constructor _drawable stays null, so the members below fall back through
            /// ?. to doing nothing or returning zero.
            /// </summary>
            public WrappedDrawable(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership)
            {
            }

            public override int Opacity => _drawable?.Opacity ?? 0;

            public override void Draw(Canvas canvas)
            {
                _drawable?.Draw(canvas);
            }

            public override void SetAlpha(int alpha)
            {
                _drawable?.SetAlpha(alpha);
            }

            public override void SetColorFilter(ColorFilter colorFilter)
            {
                _drawable?.SetColorFilter(colorFilter);
            }

            public override void SetBounds(int left, int top, int right, int bottom)
            {
                base.SetBounds(left, top, right, bottom);
                _drawable?.SetBounds(left, top, right, bottom);
            }

            public void SetMaxSize(int size)
            {
                // Uses integer division: for a 72 by 72 source and a size of 36, both coefficients
                // are 2, so the bounds become 36 by 36.
                var widthCoef = _originalWidth / size;
                var heightCoef = _originalHeight / size;
                var minCoef = Math.Min(widthCoef, heightCoef);
                var width = _originalWidth / minCoef;
                var height = _originalHeight / minCoef;

                SetBounds(0, 0, width, height);
            }

            /// <summary>
            /// Reports the scaled bounds rather than the source's intrinsic size, so
            /// SetCompoundDrawablesWithIntrinsicBounds lays the icon out at the size set by
            /// SetMaxSize.
            /// </summary>
            public override int IntrinsicHeight => _drawable?.Bounds.Height() ?? 0;

            public override int IntrinsicWidth => _drawable?.Bounds.Width() ?? 0;
        }
    }
}
