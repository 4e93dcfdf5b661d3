// Small stand-in for the Microcharts package (not served by NuGet here), written from its callers.
using System;
using System.Linq;
using SkiaSharp;

namespace Microcharts {
    /// <summary>
    /// Draws one slice per entry, sized by the magnitude of its value and starting at the top, with
    /// each label outside its slice in the entry's TextColor.
    /// </summary>
    public class PieChart : Chart {
        public override void DrawContent(SKCanvas canvas, int width, int height) {
            var entries = Entries?.ToArray();
            if (entries == null || entries.Length == 0) {
                return;
            }
            var total = entries.Sum(x => Math.Abs(x.Value));
            if (total == 0) {
                return;
            }
            var labels = entries.Select(x => x.Label).ToArray();
            var sizes = MeasureLabels(labels);
            // Room for the widest and tallest label on every side of the pie.
            var radius = Math.Min(width / 2f - sizes.Max(x => x.Width), height / 2f - sizes.Max(x => x.Height)) - Margin * 1.5f;
            if (radius <= 0) {
                return;
            }
            var center = new SKPoint(width / 2f, height / 2f);
            var bounds = SKRect.Create(center.X - radius, center.Y - radius, radius * 2, radius * 2);
            var start = -90f;
            for (var i = 0; i < entries.Length; i++) {
                var sweep = 360 * Math.Abs(entries[i].Value) / total * AnimationProgress;
                using (var path = new SKPath())
                using (var paint = new SKPaint { Style = SKPaintStyle.Fill, IsAntialias = true, Color = entries[i].Color }) {
                    path.MoveTo(center);
                    path.ArcTo(bounds, start, sweep, false);
                    path.Close();
                    canvas.DrawPath(path, paint);
                }
                if (!string.IsNullOrEmpty(labels[i])) {
                    var angle = (start + sweep / 2) * Math.PI / 180;
                    var x = center.X + (radius + Margin / 2) * (float)Math.Cos(angle);
                    var y = center.Y + (radius + Margin / 2) * (float)Math.Sin(angle);
                    // Labels on the left half end at the anchor, those on the right start there.
                    if (Math.Cos(angle) < 0) {
                        x -= sizes[i].Width;
                    }
                    using (var paint = CreateTextPaint(entries[i].TextColor)) {
                        canvas.DrawText(labels[i], x - sizes[i].Left, y - sizes[i].MidY, paint);
                    }
                }
                start += sweep;
            }
        }
    }
}
