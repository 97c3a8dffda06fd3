/*
 * Draws a rounded border behind an Android EditText from the border size and color attached to its
 * Xamarin.Forms element. The border is built when the effect attaches and rebuilt whenever either
 * of those two properties changes. Detaching disposes the text view's current background and
 * clears it.
 */
using Android.Content.Res;
using Android.Graphics;
using Xamarin.Forms.Platform.Android;
using velterio.Android.Controls;
using CommonBorderedElementEffect = velterio.Common.UI.Effects.BorderedEditor.BorderedElementEffect;

namespace velterio.Android.Effects
{
    public class BorderedElementEffect : PlatformEffect
    {
        /// <summary>
        /// Corner radius before it is scaled by display density; 5 becomes 10 pixels on a density
        /// of 2.0.
        /// </summary>
        private float CornerRadius = 5f;

        protected override void OnAttached()
        {
            UpdateBorder();
        }

        protected override void OnDetached()
        {
            if (Control is global::Android.Widget.EditText editText)
            {
                editText.Background?.Dispose();
                editText.SetBackground(null);
            }
            else if (Control is global::Android.Widget.TextView textView)
            {
                textView.Background?.Dispose();
                textView.SetBackground(null);
            }
        }

        protected override void OnElementPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnElementPropertyChanged(args);

            if (args.PropertyName == CommonBorderedElementEffect.BorderSizeProperty.PropertyName || args.PropertyName == CommonBorderedElementEffect.BorderColorProperty.PropertyName)
            {
                UpdateBorder();
            }
        }

        private void UpdateBorder()
        {
            float borderSize = (float)Element.GetValue(CommonBorderedElementEffect.BorderSizeProperty);
            Xamarin.Forms.Color borderColor = (Xamarin.Forms.Color)Element.GetValue(CommonBorderedElementEffect.BorderColorProperty);

            // Only EditText controls get a border; other controls keep their background.
            if (Control is global::Android.Widget.EditText editText)
            {
                // Both sizes are multiplied by the system display density. If Resources.System or
                // its DisplayMetrics is null, the product is null and the ?? 0f below passes zero.
                // A border size of 1 on a density of 3.0 gives 3.
                var cornerRadiusInDp = (CornerRadius * global::Android.Content.Res.Resources.System?.DisplayMetrics?.Density);
                var borderSizeInDp = (borderSize * global::Android.Content.Res.Resources.System?.DisplayMetrics?.Density);
                var border = BorderDrawable.CreateBorder(borderSizeInDp ?? 0f, borderColor, cornerRadiusInDp ?? 0f);
                editText.SetBackground(border);
            }
        }
    }
}
