// Small stand-in for the Microcharts package (not served by NuGet here), written from its callers.
using SkiaSharp;

namespace Microcharts {
    /// <summary>
    /// A PointChart whose points are joined by a line, each segment in the colour of the entry it
    /// leads to.
    /// </summary>
    public class LineChart : PointChart {
        public LineMode LineMode { get; set; } = LineMode.Spline;

        public float LineSize { get; set; } = 3;

        protected override void DrawSeries(SKCanvas canvas, ChartEntry[] entries, SKPoint[] points) {
            if (LineMode == LineMode.None) {
                return;
            }
            for (var i = 1; i < points.Length; i++) {
                var from = points[i - 1];
                var to = points[i];
                using (var path = new SKPath())
                using (var paint = new SKPaint { Style = SKPaintStyle.Stroke, StrokeWidth = LineSize, StrokeCap = SKStrokeCap.Round, IsAntialias = true, Color = entries[i].Color }) {
                    path.MoveTo(from);
                    if (LineMode == LineMode.Spline) {
                        // Control points at the horizontal middle keep the curve flat at each point.
                        var middle = (from.X + to.X) / 2;
                        path.CubicTo(middle, from.Y, middle, to.Y, to.X, to.Y);
                    }
                    else {
                        path.LineTo(to);
                    }
                    canvas.DrawPath(path, paint);
                }
            }
        }
    }
}
