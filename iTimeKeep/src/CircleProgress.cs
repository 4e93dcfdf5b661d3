/*
 * Draws a circular progress ring: a nearly closed background arc with a second arc over it whose
 * length follows Progress. Painting works on a square whose side is the smaller view dimension,
 * centred in the view. The canvas is rotated before both arcs are drawn from the same rectangle
 * and start angle. Both arcs get radial gradient shaders from one helper, and any bindable
 * property change invalidates the surface so the ring repaints.
 */
using System;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace iTimeKeep
{
    public class CircleProgress : SKCanvasView
    {
        #region BindableProperties

        public static readonly BindableProperty StrokeWidthProperty =
            BindableProperty.Create(nameof(StrokeWidth), typeof(float), typeof(CircleProgress), 10f, BindingMode.TwoWay, propertyChanged: OnPropertyChanged);

        public static readonly BindableProperty ProgressProperty =
            BindableProperty.Create(nameof(Progress), typeof(float), typeof(CircleProgress), 0f, BindingMode.TwoWay, propertyChanged: OnPropertyChanged);

        public static readonly BindableProperty LineBackgroundColorProperty =
            BindableProperty.Create(nameof(LineBackgroundColor), typeof(Color), typeof(CircleProgress), Color.Default, BindingMode.TwoWay, propertyChanged: OnPropertyChanged);

        public static readonly BindableProperty ProgressColorProperty =
            BindableProperty.Create(nameof(ProgressColor), typeof(Color), typeof(CircleProgress), Color.Blue, BindingMode.TwoWay, propertyChanged: OnPropertyChanged);

        public static readonly BindableProperty AlphaLineValueProperty =
            BindableProperty.Create(nameof(AlphaLineValue), typeof(float), typeof(CircleProgress), 1f, BindingMode.TwoWay, propertyChanged: OnPropertyChanged);
        #endregion

        /// <summary>
        /// With the canvas rotated by 120 degrees, the 150 start lands at 270 degrees, which in
        /// SkiaSharp's clockwise, y-down angles is the top of the circle.
        /// </summary>
        private const float StartAngle = 150f;
        /// <summary>
        /// One degree short of a full turn; also the largest sweep of the progress arc, reached
        /// when Progress is 1.
        /// </summary>
        private const float SweepAngle = 359f;

        public float StrokeWidth
        {
            set => SetValue(StrokeWidthProperty, value);
            get => (float)GetValue(StrokeWidthProperty);
        }

        public float Progress 
        {
            set => SetValue(ProgressProperty, value);
            get => (float)GetValue(ProgressProperty);
        }

        public Color LineBackgroundColor
        {
            set => SetValue(LineBackgroundColorProperty, value);
            get => (Color)GetValue(LineBackgroundColorProperty);
        }

        public Color ProgressColor
        {
            set => SetValue(ProgressColorProperty, value);
            get => (Color)GetValue(ProgressColorProperty);
        }

        public float AlphaLineValue
        {
            set => SetValue(AlphaLineValueProperty, value);
            get => (float)GetValue(AlphaLineValueProperty);
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs args)
        {
            var info = args.Info;
            var canvas = args.Surface.Canvas;

            var size = Math.Min(info.Width, info.Height);

            // Centres the square drawing in a wider or taller view: 300 by 200 shifts right by 50,
            // 200 by 300 down by 50. The division is integer, so an odd difference loses half a pixel.
            canvas.Translate((info.Width - size) / 2, (info.Height - size) / 2);

            canvas.Clear();
            canvas.Save();


            // Rotates about the centre of the square, which sits at size / 2 because the
            // translation above already moved the origin to the square's corner.
            canvas.RotateDegrees(120, (float)(size / 2), (float)(size / 2));
            DrawBackgroundCircle(info, canvas);
            DrawProgressCircle(info, canvas);
            // Pops the rotation pushed after Save.
            canvas.Restore();
        }

        private static void OnPropertyChanged(BindableObject bindable, object oldVal, object newVal)
        {
            (bindable as CircleProgress)?.InvalidateSurface();
        }

        private void DrawBackgroundCircle(SKImageInfo info, SKCanvas canvas)
        {
            var size = Math.Min(info.Width, info.Height);
            // The background fades from alpha 204 (about 80%) at the square's centre to 127 (about
            // 50%) at 30% of the gradient radius, then toward white at 95%.
            var paint = new SKPaint
            {
                StrokeWidth = StrokeWidth,
                IsStroke = true,
                IsAntialias = true,
                StrokeCap = SKStrokeCap.Round,
                Shader = CreateShader(size / 2, LineBackgroundColor.ToSKColor().WithAlpha(204), LineBackgroundColor.ToSKColor().WithAlpha(127), SKColors.White)
            };

            DrawCircle(size, canvas, paint, SweepAngle);
        }

        private SKShader CreateShader(float halfWidth, SKColor primaryColor, SKColor midColor, SKColor secondaryColor)
        {

            // The gradient radius is fixed at 580 pixels and does not scale with size. On a
            // 300-pixel square the arc sits about 150 from the centre, roughly 26% of the radius,
            // before the second stop. Clamp keeps the last colour beyond the radius.
            return SKShader.CreateRadialGradient(new SKPoint(halfWidth, halfWidth), 580, new SKColor[]{ primaryColor, midColor, secondaryColor }, new float[] { 0f, 3f/10f, 95f/100f }, SKShaderTileMode.Clamp);
        }

        private void DrawProgressCircle(SKImageInfo info, SKCanvas canvas)
        {
            // Progress is used as a fraction with no clamping here; for example, 0.5 gives a sweep
            // of 179.5 degrees.
            var angle = SweepAngle * Progress;
            var size = Math.Min(info.Width, info.Height);
            

            var paint = new SKPaint
            {
                StrokeWidth = StrokeWidth,
                IsStroke = true,
                IsAntialias = true,
                StrokeCap = SKStrokeCap.Round,
                Shader = CreateShader(size / 2, ProgressColor.ToSKColor(), ProgressColor.ToSKColor(), SKColors.LightGray)
            };

            // A stroke 1.75 times wider at alpha 51, about 20%, drawn after the gradient arc with
            // the same sweep so the arc appears to glow.
            var shadowPaint = new SKPaint
            {
                StrokeWidth = (float)(StrokeWidth*1.75),
                IsStroke = true,
                IsAntialias = true,
                StrokeCap = SKStrokeCap.Round,
                Color = ProgressColor.ToSKColor().WithAlpha(51)
            };

            DrawCircle(size, canvas, paint, angle);
            DrawCircle(size, canvas, shadowPaint, angle);
        }

        private void DrawCircle(int size, SKCanvas canvas, SKPaint paint, float angle)
        {
            using (var path = new SKPath())
            {
                // Insetting the bounds by StrokeWidth on every side keeps the stroke, which
                // extends half its width either side of the path, inside the square with half a
                // stroke to spare. The wider glow stroke reaches to within an eighth of a stroke
                // of the edge.
                var rect = new SKRect(StrokeWidth, StrokeWidth, size - StrokeWidth, size - StrokeWidth);

                path.AddArc(rect, StartAngle, angle);
                canvas.DrawPath(path, paint);
            }
        }

        private void DrawShadow(int size, SKCanvas canvas, SKPaint paint, float angle, int offset)
        {
            using (var path = new SKPath())
            {
                var rect = new SKRect(-offset, -offset, size + StrokeWidth, size + offset);


                path.AddArc(rect, StartAngle, angle);
                canvas.DrawPath(path, paint);
            }
        }
    }
}
