/*
 * Builds a GradientDrawable that draws only an outline: the fill is transparent, and the stroke
 * and corner radius come from the factory's arguments. CreateBorder is the public way to run that
 * setup, while the handle constructor lets Xamarin.Android wrap an existing Java instance.
 */
using System;
using Android.Graphics.Drawables;
using Android.Runtime;
using Color = Xamarin.Forms.Color;
using Xamarin.Forms.Platform.Android;
using Android.Graphics;

namespace velterio.Android.Controls
{
    public sealed class BorderDrawable : GradientDrawable
    {
        private BorderDrawable(float width, Color color, float cornerRadius)
        {
            SetColor((Color.Transparent).ToAndroid());
            // The int cast truncates the width to whole pixels, so 2.7 becomes 2.
            SetStroke((int)width, color.ToAndroid());
            SetCornerRadius(cornerRadius);
        }

        public BorderDrawable(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership) { }

        public static BorderDrawable CreateBorder(float width, Color color, float cornerRadius)
            => new BorderDrawable(width, color, cornerRadius);
    }
}
