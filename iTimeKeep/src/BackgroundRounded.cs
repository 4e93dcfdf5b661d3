/*
 * Paints a filled background whose bottom edge bulges into a curve, using SkiaSharp on a canvas
 * view. A change to any of the three bindable properties redraws the view. Each paint clears the
 * canvas and draws a rectangle and an oval in the same colour.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace iTimeKeep
{
    public class BackgroundRounded : SKCanvasView
    {
        public static readonly BindableProperty BackgroundColorProperty =
               BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(BackgroundRounded), Color.Fuchsia, BindingMode.TwoWay, propertyChanged: OnPropertyChanged);

        public static readonly BindableProperty YThresholdProperty =
               BindableProperty.Create(nameof(YThreshold), typeof(int), typeof(BackgroundRounded), 100, BindingMode.TwoWay, propertyChanged: OnPropertyChanged);

        public static readonly BindableProperty XThresholdProperty =
               BindableProperty.Create(nameof(XThreshold), typeof(int), typeof(BackgroundRounded), 0, BindingMode.TwoWay, propertyChanged: OnPropertyChanged);

        public Color BackgroundColor
        {
            get => (Color)GetValue(BackgroundColorProperty);
            set => SetValue(BackgroundColorProperty, value);
        }

        public int YThreshold
        {
            get => (int)GetValue(YThresholdProperty);
            set => SetValue(YThresholdProperty, value);
        }

        public int XThreshold
        {
            get => (int)GetValue(XThresholdProperty);
            set => SetValue(XThresholdProperty, value);
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            var info = e.Info;
            var canvas = e.Surface.Canvas;

            canvas.Clear();
            canvas.Save();


            Draw(info, canvas);
        }

        void Draw(SKImageInfo info, SKCanvas canvas)
        {
            var paint = new SKPaint
            {
                Color = BackgroundColor.ToSKColor(),
                StrokeWidth = 1,
                IsAntialias = true,
                Style = SKPaintStyle.Fill,
            };

            // The rectangle stops at the oval's vertical centre, so only the oval's lower half
            // shows below it. With a height of 400 and YThreshold 100, the rectangle ends at 350
            // and the oval spans 300 to 400. YThreshold / 2 is integer division, so 101 also gives
            // 50.
            canvas.DrawRect(0, 0, info.Width, info.Height - (YThreshold / 2), paint);
            // XThreshold widens the oval past both sides, which flattens the visible curve; at 0
            // the oval's ends touch the view's left and right edges.
            canvas.DrawOval(new SKRect(-XThreshold, info.Height - YThreshold, info.Width + XThreshold, info.Height), paint);
        }

        private static void OnPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            (bindable as BackgroundRounded).InvalidateSurface();
        }
    }
}
