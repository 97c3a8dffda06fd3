/*
 * Android view that strokes a single Path with a single Paint on each draw, and owns both objects,
 * disposing them when it is disposed.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Graphics;

namespace velterio.Android.CustomRenderers.SketchPadView
{
    public class SketchPadCanvasView : global::Android.Views.View
    {
        public SketchPadCanvasView(Context context) : base(context)
        {
        }

        protected SketchPadCanvasView(global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Path Path { get; set; }

        public Paint Paint { get; set; }


        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            // Drawing is skipped when either object is missing or the path has no segments, so
            // callers may leave them unset.
            if (Path == null || Path.IsEmpty || Paint == null) return;
            canvas.DrawPath(Path, Paint);
        }

        protected override void Dispose(bool disposing)
        {
            // Nulling each object after disposal makes a later OnDraw return early instead of
            // using a disposed Java object.
            Path?.Dispose();
            Path = null;

            Paint?.Dispose();
            Paint = null;
            base.Dispose(disposing);
        }
    }
}
