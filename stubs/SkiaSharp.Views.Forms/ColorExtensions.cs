// Stand-in for the SkiaSharp.Views.Forms package (not served by NuGet here), written from the app's calls.
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public static class ColorExtensions
    {
        /// <summary>The same colour as a SKColor; Color.Default (no colour) becomes transparent.</summary>
        public static SKColor ToSKColor(this Color color)
        {
            if (color.IsDefault)
            {
                return SKColors.Transparent;
            }
            return new SKColor(ToByte(color.R), ToByte(color.G), ToByte(color.B), ToByte(color.A));
        }

        private static byte ToByte(double component) => (byte)Math.Round(Math.Max(0, Math.Min(1, component)) * 255);
    }
}
