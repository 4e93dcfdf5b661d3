// Small stand-in for the Microcharts package (not served by NuGet here), written from its callers.
using System;
using System.Linq;
using SkiaSharp;

namespace Microcharts {
    /// <summary>
    /// Draws one point per entry in evenly spaced columns, scaled between MinValue and MaxValue,
    /// with value labels in a header band and labels in a footer band.
    /// </summary>
    public class PointChart : Chart {
        /// <summary>Diameter of the drawn points; 0 draws none.</summary>
        public float PointSize { get; set; } = 14;

        public Orientation LabelOrientation { get; set; } = Orientation.Horizontal;

        public Orientation ValueLabelOrientation { get; set; } = Orientation.Horizontal;

        public override void DrawContent(SKCanvas canvas, int width, int height) {
            var entries = Entries?.ToArray();
            if (entries == null || entries.Length == 0) {
                return;
            }
            var labels = entries.Select(x => x.Label).ToArray();
            var valueLabels = entries.Select(x => x.ValueLabel).ToArray();
            var labelSizes = MeasureLabels(labels);
            var valueLabelSizes = MeasureLabels(valueLabels);
            var footerHeight = CalculateFooterHeaderHeight(labelSizes, LabelOrientation);
            var headerHeight = CalculateFooterHeaderHeight(valueLabelSizes, ValueLabelOrientation);
            var itemSize = CalculateItemSize(width, height, footerHeight, headerHeight);
            var points = CalculateEntryPoints(entries, itemSize, headerHeight);

            DrawSeries(canvas, entries, points);
            DrawPoints(canvas, entries, points);
            DrawTexts(canvas, valueLabels, valueLabelSizes, entries.Select(x => x.TextColor).ToArray(), points, Margin / 2, ValueLabelOrientation);
            DrawTexts(canvas, labels, labelSizes, entries.Select(x => LabelColor).ToArray(), points, height - footerHeight + Margin / 2, LabelOrientation);
        }

        /// <summary>
        /// Size of one column: the width left after Margin gaps on both sides and between entries,
        /// split evenly, and the height between header and footer less one Margin.
        /// </summary>
        protected SKSize CalculateItemSize(int width, int height, float footerHeight, float headerHeight) {
            var count = Entries.Count();
            var w = (width - ((count + 1) * Margin)) / count;
            var h = height - Margin - footerHeight - headerHeight;
            return new SKSize(w, h);
        }

        /// <summary>Draws what joins the points, before the points; a plain PointChart draws nothing.</summary>
        protected virtual void DrawSeries(SKCanvas canvas, ChartEntry[] entries, SKPoint[] points) {
        }

        private SKPoint[] CalculateEntryPoints(ChartEntry[] entries, SKSize itemSize, float headerHeight) {
            var max = MaxValue;
            var min = MinValue;
            var range = max - min;
            if (range == 0) {
                range = 1;
            }
            // Points rise from the zero line (kept inside the scale) as AnimationProgress goes to 1.
            var origin = headerHeight + itemSize.Height * (max - Math.Max(min, Math.Min(max, 0))) / range;
            return entries.Select((entry, i) => {
                var x = Margin + (itemSize.Width / 2) + (i * (itemSize.Width + Margin));
                var y = headerHeight + itemSize.Height * (max - entry.Value) / range;
                return new SKPoint(x, origin + (y - origin) * AnimationProgress);
            }).ToArray();
        }

        private void DrawPoints(SKCanvas canvas, ChartEntry[] entries, SKPoint[] points) {
            if (PointSize <= 0) {
                return;
            }
            for (var i = 0; i < points.Length; i++) {
                using (var paint = new SKPaint { Style = SKPaintStyle.Fill, IsAntialias = true, Color = entries[i].Color }) {
                    canvas.DrawCircle(points[i], PointSize / 2, paint);
                }
            }
        }

        /// <summary>
        /// Draws each text centred on its point's X, starting at top: horizontal text is centred,
        /// vertical text is rotated 90 degrees and reads downward.
        /// </summary>
        private void DrawTexts(SKCanvas canvas, string[] texts, SKRect[] sizes, SKColor[] colors, SKPoint[] points, float top, Orientation orientation) {
            for (var i = 0; i < texts.Length; i++) {
                if (string.IsNullOrEmpty(texts[i])) {
                    continue;
                }
                var size = sizes[i];
                using (new SKAutoCanvasRestore(canvas))
                using (var paint = CreateTextPaint(colors[i])) {
                    if (orientation == Orientation.Vertical) {
                        canvas.Translate(points[i].X, top);
                        canvas.RotateDegrees(90);
                        canvas.DrawText(texts[i], -size.Left, -size.MidY, paint);
                    }
                    else {
                        canvas.DrawText(texts[i], points[i].X - size.MidX, top - size.Top, paint);
                    }
                }
            }
        }
    }
}
