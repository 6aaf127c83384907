/*
 * Wraps an Android SurfaceView so other code can follow the lifetime of its drawing Surface
 * through three events. The view registers itself as its holder's callback when it is built. Each
 * created or changed callback stores the holder's Surface in the Surface property before raising
 * the matching event, and the destroyed callback sets the property to null first. Clear
 * unregisters the callback, after which neither the property nor the events change.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Brirarel.UIControls.Containers
{
    public sealed class H264SurfaceView : SurfaceView, ISurfaceHolderCallback
    {
        public event Action<Surface> SurfaceCreatedEvent;
        public event Action<Surface> SurfaceChangedEvent;
        public event Action SurfaceDestroyedEvent;
        public H264SurfaceView(Context c)
            : base(c)
        {
            Holder.AddCallback(this);
        }

        public Surface Surface { get; set; }

        public void Clear()
        {
            Holder.RemoveCallback(this);
        }

        public void SurfaceChanged(ISurfaceHolder holder, Format format, int width, int height)
        {
            Surface = holder.Surface;
            RaiseSurfaceChangedEvent(Surface);
        }

        public void SurfaceCreated(ISurfaceHolder holder)
        {
            Surface = holder.Surface;
            RaiseSurfaceCreatedEvent(Surface);
        }

        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            // Set to null before the event fires, so handlers that read Surface see null rather
            // than the old surface.
            Surface = null;
            RaiseSurfaceDestroyedEvent();
        }

        private void RaiseSurfaceCreatedEvent(Surface surface)
        {
            SurfaceCreatedEvent?.Invoke(surface);
        }

        private void RaiseSurfaceChangedEvent(Surface surface)
        {
            SurfaceChangedEvent?.Invoke(surface);
        }
        
        private void RaiseSurfaceDestroyedEvent()
        {
            SurfaceDestroyedEvent?.Invoke();
        }
    }
}
