// Stand-in for the SkiaSharp.Views.Forms package (not served by NuGet here), written from the app's calls.
using System;

namespace SkiaSharp.Views.Forms
{
    /// <summary>The surface to paint and its size and format.</summary>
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
}
