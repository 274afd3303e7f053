// Replacement for the SkiaSharp.Views.Forms package (not served here): a Xamarin.Forms view that
// paints into a raster SKSurface of its size in pixels and keeps the last frame.
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }

        public SKImageInfo Info { get; }
    }

    public class SKCanvasView : View
    {
        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        /// <summary>
        /// The view's size in pixels: its size in units times the screen's scaling factor.
        /// </summary>
        public SKSize CanvasSize => Width <= 0 || Height <= 0
            ? SKSize.Empty
            : new SKSize((float)(Width * Device.Info.ScalingFactor), (float)(Height * Device.Info.ScalingFactor));

        /// <summary>
        /// What the last paint drew; null until the view has painted once.
        /// </summary>
        public SKImage LastFrame { get; private set; }

        public void InvalidateSurface()
        {
            var size = CanvasSize;
            var info = new SKImageInfo((int)size.Width, (int)size.Height);
            if (info.Width <= 0 || info.Height <= 0)
                return;

            using (var surface = SKSurface.Create(info))
            {
                PaintSurface?.Invoke(this, new SKPaintSurfaceEventArgs(surface, info));
                LastFrame?.Dispose();
                LastFrame = surface.Snapshot();
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            InvalidateSurface();
        }
    }
}
