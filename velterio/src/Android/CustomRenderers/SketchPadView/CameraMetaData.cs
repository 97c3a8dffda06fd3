/*
 * Pairs a camera's lens facing with its characteristics, and releases the characteristics object
 * when disposed or finalized.
 */
using System;
using Android.Hardware.Camera2;
using Object = Java.Lang.Object;

namespace velterio.Android.CustomRenderers.SketchPadView
{
    public class CameraMetaData : IDisposable
    {
        public LensFacing Facing { get; set; }
        public CameraCharacteristics CameraCharacteristics { get; set; }

        ~CameraMetaData()
        {
            DisposeInternal();
            GC.SuppressFinalize(this);
        }

        public void Dispose()
        {
            DisposeInternal();
        }

        private void DisposeInternal()
        {
            // The null-conditional call skips release when no characteristics were assigned.
            CameraCharacteristics?.Dispose();
        }
    }
}
