// Stand-in for the Microcharts.Forms package (not served by NuGet here), written from the app's calls.
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Microcharts.Forms
{
    /// <summary>
    /// Draws Chart over the whole view, again whenever the chart or the size changes. A chart with
    /// IsAnimated grows in over one second (its AnimationProgress from 0 to 1).
    /// </summary>
    public class ChartView : SKCanvasView
    {
        public static readonly BindableProperty ChartProperty = BindableProperty.Create(
            nameof(Chart), typeof(Chart), typeof(ChartView), null,
            propertyChanged: (b, o, n) => ((ChartView)b).OnChartChanged());

        public Chart Chart
        {
            get => (Chart)GetValue(ChartProperty);
            set => SetValue(ChartProperty, value);
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            Chart?.Draw(e.Surface.Canvas, e.Info.Width, e.Info.Height);
            base.OnPaintSurface(e);
        }

        private void OnChartChanged()
        {
            this.AbortAnimation(nameof(Chart));
            var chart = Chart;
            if (chart == null || !chart.IsAnimated)
            {
                if (chart != null) chart.AnimationProgress = 1;
                InvalidateSurface();
                return;
            }
            this.Animate(nameof(Chart), progress =>
            {
                chart.AnimationProgress = (float)progress;
                InvalidateSurface();
            }, length: 1000, easing: Easing.CubicOut);
        }
    }
}
