/*
 * Draws a rounded border behind an Android label from the size and color attached by
 * BorderedElementEffect, and rebuilds it whenever either value changes.
 */
using System.ComponentModel;
using Android.Content;
using velterio.Android.Controls;
using velterio.Common.UI.Effects.BorderedEditor;
using Xamarin.Forms.Platform.Android;

namespace velterio.Android.CustomRenderers
{
    public class ReadOnlyLabelRenderer: LabelRenderer
    {
        /// <summary>
        /// Corner radius before density scaling.
        /// </summary>
        private float CornerRadius = 5;
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnElementPropertyChanged(sender, args);

            // Only the border size or color properties rebuild the background.
            if (args.PropertyName == BorderedElementEffect.BorderSizeProperty.PropertyName || args.PropertyName == BorderedElementEffect.BorderColorProperty.PropertyName)
            {
                UpdateBorder(Control);
            }
        }

        protected override global::Android.Widget.TextView CreateNativeControl()
        {
            var textView = base.CreateNativeControl();

            UpdateBorder(textView);

            return textView;
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the border drawable set by UpdateBorder.
            Control?.Background?.Dispose();

            base.Dispose(disposing);
        }

        private void UpdateBorder(global::Android.Widget.TextView textView)
        {
            var borderSize = (float)Element.GetValue(BorderedElementEffect.BorderSizeProperty);

            var borderColor = (Xamarin.Forms.Color)Element.GetValue(BorderedElementEffect.BorderColorProperty);

            // Radius and width are scaled by the system display density: with density 2, a border
            // size of 1 becomes 2 and the radius becomes 10. A missing density turns both into 0.
            var borderRound = CornerRadius * global::Android.Content.Res.Resources.System?.DisplayMetrics?.Density;

            var borderSizeConverted = borderSize * global::Android.Content.Res.Resources.System?.DisplayMetrics?.Density;

            var background = BorderDrawable.CreateBorder(borderSizeConverted ?? 0, borderColor, borderRound ?? 0);

            // The previous background is disposed before the new one replaces it.
            textView.Background?.Dispose();

            textView?.SetBackground(background);
        }

        public ReadOnlyLabelRenderer()
        {
        }
    }
}
