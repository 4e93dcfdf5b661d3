/*
 * Paints a radial gradient on a SkiaSharp canvas; every property change invalidates the surface,
 * and OnPaintSurface redraws it. Each colour is first scaled by its alpha factor. A two-stop
 * radial shader centred on the surface is then drawn over the whole rect, and clamp tiling keeps
 * ToColor beyond the radius.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace iTimeKeep
{
    /// <summary>
    /// Fills the view with a radial gradient from its centre: FromColor (at FromColorAlpha) in the
    /// middle to ToColor (at ToColorAlpha) at Radious units out and beyond.
    /// </summary>
    public class RadialGradient : SKCanvasView
    {
        public static readonly BindableProperty FromColorProperty = Prop.Of<RadialGradient, Color>(nameof(FromColor), Color.White, g => g.InvalidateSurface());
        /// <summary>
        /// The alpha factors multiply each colour's own alpha; the defaults 1 and 0 fade from
        /// opaque white to fully transparent white.
        /// </summary>
        public static readonly BindableProperty FromColorAlphaProperty = Prop.Of<RadialGradient, double>(nameof(FromColorAlpha), 1d, g => g.InvalidateSurface());
        public static readonly BindableProperty ToColorProperty = Prop.Of<RadialGradient, Color>(nameof(ToColor), Color.White, g => g.InvalidateSurface());
        public static readonly BindableProperty ToColorAlphaProperty = Prop.Of<RadialGradient, double>(nameof(ToColorAlpha), 0d, g => g.InvalidateSurface());
        /// <summary>
        /// The radius is in canvas pixels, so the same value covers a smaller physical area on a
        /// denser screen.
        /// </summary>
        public static readonly BindableProperty RadiousProperty = Prop.Of<RadialGradient, float>(nameof(Radious), 300f, g => g.InvalidateSurface());

        public Color FromColor { get => (Color)GetValue(FromColorProperty); set => SetValue(FromColorProperty, value); }
        public double FromColorAlpha { get => (double)GetValue(FromColorAlphaProperty); set => SetValue(FromColorAlphaProperty, value); }
        public Color ToColor { get => (Color)GetValue(ToColorProperty); set => SetValue(ToColorProperty, value); }
        public double ToColorAlpha { get => (double)GetValue(ToColorAlphaProperty); set => SetValue(ToColorAlphaProperty, value); }
        public float Radious { get => (float)GetValue(RadiousProperty); set => SetValue(RadiousProperty, value); }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            var info = e.Info;
            var canvas = e.Surface.Canvas;
            // Clear wipes the whole surface, so the gradient is never blended with the previous
            // frame.
            canvas.Clear();
            // MultiplyAlpha scales the existing alpha: a colour at alpha 0.8 with factor 0.5 ends
            // at 0.4.
            var colors = new[] { FromColor.MultiplyAlpha(FromColorAlpha).ToSKColor(), ToColor.MultiplyAlpha(ToColorAlpha).ToSKColor() };
            // Null positions spread the two stops evenly, FromColor at the centre and ToColor at
            // Radious, and Clamp paints ToColor everywhere past the radius.
            using (var shader = SKShader.CreateRadialGradient(new SKPoint(info.Width / 2f, info.Height / 2f), Radious, colors, null, SKShaderTileMode.Clamp))
            using (var paint = new SKPaint { Shader = shader, IsAntialias = true })
                canvas.DrawRect(info.Rect, paint);
        }
    }
}
