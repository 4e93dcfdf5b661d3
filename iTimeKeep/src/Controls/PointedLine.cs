/*
 * Draws a dashed line on a SkiaSharp canvas. Every bindable property change invalidates the
 * surface, and OnPaintSurface then clears the canvas and strokes one line through its centre with
 * a dash path effect. The stroke width is the canvas height for a horizontal line or its width for
 * a vertical one.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace iTimeKeep
{
    /// <summary>
    /// A dashed line along the middle of the view, horizontal or vertical: dashes of DashSize
    /// separated by gaps of WhiteSize, as thick as the view's narrow side.
    /// </summary>
    public class PointedLine : SKCanvasView
    {
        public static readonly BindableProperty LineColorProperty = Prop.Of<PointedLine, Color>(nameof(LineColor), Color.Gray, l => l.InvalidateSurface());
        public static readonly BindableProperty LineOrientationProperty = Prop.Of<PointedLine, LineOrientation>(nameof(LineOrientation), LineOrientation.Horizontal, l => l.InvalidateSurface());
        /// <summary>
        /// Dash and gap lengths are measured in the canvas's pixels, the same units as e.Info, not
        /// in layout units.
        /// </summary>
        public static readonly BindableProperty DashSizeProperty = Prop.Of<PointedLine, float>(nameof(DashSize), 4f, l => l.InvalidateSurface());
        public static readonly BindableProperty WhiteSizeProperty = Prop.Of<PointedLine, float>(nameof(WhiteSize), 4f, l => l.InvalidateSurface());

        public Color LineColor { get => (Color)GetValue(LineColorProperty); set => SetValue(LineColorProperty, value); }
        public LineOrientation LineOrientation { get => (LineOrientation)GetValue(LineOrientationProperty); set => SetValue(LineOrientationProperty, value); }
        public float DashSize { get => (float)GetValue(DashSizeProperty); set => SetValue(DashSizeProperty, value); }
        public float WhiteSize { get => (float)GetValue(WhiteSizeProperty); set => SetValue(WhiteSizeProperty, value); }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            var canvas = e.Surface.Canvas;
            // e.Info gives the surface size in pixels, so every coordinate below is in pixels.
            float w = e.Info.Width, h = e.Info.Height;
            // Clearing first keeps the previous line from showing through after a repaint.
            canvas.Clear();
            var vertical = LineOrientation == LineOrientation.Vertical;
            // The paint holds a native object, so using disposes it after each draw.
            using (var paint = new SKPaint
            {
                Color = LineColor.ToSKColor(),
                IsAntialias = true,
                Style = SKPaintStyle.Stroke,
                StrokeWidth = vertical ? w : h,
                PathEffect = SKPathEffect.CreateDash(new[] { DashSize, WhiteSize }, 0),
            })
            {
                // The stroke is centred on the middle line and is as wide as the narrow side, so
                // for a 2×100 vertical view it is 2 pixels wide, drawn down x = 1.
                if (vertical)
                    canvas.DrawLine(w / 2, 0, w / 2, h, paint);
                else
                    canvas.DrawLine(0, h / 2, w, h / 2, paint);
            }
        }
    }
}
