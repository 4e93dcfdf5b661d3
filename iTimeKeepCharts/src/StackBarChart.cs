/*
 * Draws a stacked bar chart with Microcharts and SkiaSharp. Entries that share a Label stack into
 * one column, and each GroupedEntry's Order sets both column order and stacking order. DrawContent
 * measures the footer and header labels, sizes the columns, and builds the segment rectangles with
 * CalculateBars. It then paints the segment fills, then the value badges, then the footer labels.
 * Each drawing helper rebuilds the same Order-sorted, label-grouped flattening of Entries, so
 * entry i lines up with rect i. Bars appear only when the Entries collection itself is an
 * IEnumerable<GroupedEntry>; otherwise the helpers return empty results or draw nothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microcharts;
using SkiaSharp;

namespace iTimeKeep.Charts {
    /// <summary>
    /// Chart entry with a sort key: Order decides the left-to-right column order and the
    /// bottom-to-top stacking order inside each column.
    /// </summary>
    public class GroupedEntry : ChartEntry {
        public GroupedEntry(float value) : base(value) {
        }

        public string DataGroup { get; set; }

        public int Order { get; set; }
    }

    public class StackBarChart : PointChart {
        public byte BarAreaAlpha { get; set; } = 32;

        public StackBarChart() { PointSize = 0; }

        private float ValueRange => MaxValue - MinValue;
        /// <summary>
        /// Chooses how segment values are printed: true gives two decimals, false gives hours and
        /// minutes.
        /// </summary>
        public bool FormatInDecimal { get; set; }


        public override void DrawContent(SKCanvas canvas, int width, int height) {
            if (Entries == null) {
                return;
            }
            // Distinct labels in Order sequence, one per column; these become the footer texts.
            var footerLabels = Entries.OrderBy(x => (x as GroupedEntry)?.Order ?? 0).GroupBy(x => x.Label).Select(grp => grp.Key).ToArray();
            var footerSizes = MeasureLabels(footerLabels);
            var footerHeight = CalculateFooterHeaderHeight(footerSizes, LabelOrientation);


            var numbers = Entries.Select(x => x.ValueLabel).ToArray();

            // Per-column totals formatted to one decimal; here they are only measured, to reserve
            // headerHeight above the bars.
            var headerLabels = Entries.GroupBy(x => x.Label).Select(grp => grp.Sum(x => x.Value).ToString("0.0")).ToArray();
            var headerSizes = MeasureLabels(headerLabels);
            var headerHeight = CalculateFooterHeaderHeight(headerSizes, Orientation.Horizontal);

            var itemSize = CalculateItemSize(width, height, footerHeight, headerHeight);
            var origin = 0f;
            // The returned rects are relative to the top of the bar area; the drawing helpers add
            // headerHeight themselves.
            var rects = CalculateBars(itemSize, origin, headerHeight);

            var headerAndFooterPoints = CalculateLabelPoints(itemSize);

            
            // Paint order matters: fills first, then the value badges on top of them, then the
            // footer labels.
            DrawBarAreas(canvas, rects, itemSize, headerHeight);

            DrawLabelValues(canvas, rects, headerHeight);

            DrawFooter(canvas, footerLabels, footerSizes, headerAndFooterPoints, itemSize, height, footerHeight);
        }

        /// <summary>
        /// A string with a negative exponent is a tiny value and is shown as 0.00. Otherwise
        /// Convert.ToDecimal reads it in the current culture, and "F" with the invariant culture
        /// gives two decimals, so 2.5 becomes "2.50".
        /// </summary>
        private string FormatValueLabel(string valueLabel) {
            if (FormatInDecimal) {
                return valueLabel.Contains("E-") ? "0.00" : Convert.ToDecimal(valueLabel).ToString("F", CultureInfo.InvariantCulture);
            }
            else {
                // Time mode reads the value as decimal hours, so 1.5 becomes 1:30.
                return Utils.ToTimeSpan(decimal.Parse(valueLabel, NumberStyles.Float, CultureInfo.CurrentCulture)).ToString(@"h\:mm");
            }
        }

        private void DrawLabelValues(SKCanvas canvas, SKRect[] rects, float headerHeight) {
            if (rects.Length == 0) {
                return;
            }
            if (!(Entries is IEnumerable<GroupedEntry> items)) {
                return;
            }
            // This is the same flattening as CalculateBars, so entriesByLabel[i] is the entry
            // whose segment is rects[i].
            var entriesByLabel = items.OrderBy(x => x.Order).GroupBy(x => x.Label).SelectMany(x => x).ToArray();
            for (var i = 0; i < rects.Length; i++) {
                var entry = entriesByLabel.ElementAt(i);
                var rect = rects[i];
                if (!entry.Value.Equals(0)) {
                    var valueLabels = MeasureLabels(new[] { FormatValueLabel(entry.Value.ToString()) });

                    // The badge is the measured text plus 20 px of padding, 10 px on each side.
                    var p = 20;
                    var width2 = valueLabels[0].Width + p;
                    var height2 = valueLabels[0].Height + p;
                    // Segments no taller than the padded badge get no value label.
                    if (rect.Height <= height2) {
                        continue;
                    }
                    // Centers the badge in its segment and shifts it down by headerHeight to match
                    // DrawBarAreas. For example, a 100 px wide segment with a 60 px badge places
                    // the badge 20 px in from the segment's left edge.
                    var valueRect = SKRect.Create(rect.Left + (rect.Width - width2) / 2, headerHeight + rect.Top + Math.Abs((rect.Height - height2) / 2), width2, height2);

                    using (var paint = new SKPaint()) {
                        paint.Style = SKPaintStyle.Fill;
                        paint.Color = entry.Color;
                        canvas.DrawRoundRect(valueRect, 3, 3, paint);
                    }
                    using (var paint = new SKPaint()) {
                        paint.Typeface = Typeface;
                        paint.TextSize = LabelTextSize;
                        paint.IsAntialias = true;
                        // Lightness 100 makes the text white whatever the hue.
                        paint.Color = SKColor.FromHsl(360, 100, 100);
                        paint.IsStroke = false;
                        // Text is drawn from its baseline, which sits 10 px above the badge
                        // bottom; the text starts 10 px in from the badge's left edge.
                        canvas.DrawText(FormatValueLabel(entry.Value.ToString()), valueRect.Left + p / 2, valueRect.Top + valueRect.Height - p / 2, paint);
                    }
                }
            }
        }

        protected void DrawBars(SKCanvas canvas, SKRect[] rects, SKSize itemSize, float origin, float headerHeight) {
            if (rects.Length == 0) {
                return;
            }
            if (!(Entries is IEnumerable<GroupedEntry> items)) {
                return;
            }
            var entriesByLabel = items.OrderBy(x => x.Order).GroupBy(x => x.Label).SelectMany(x => x).ToArray();
            for (var i = 0; i < rects.Length; i++) {
                var entry = entriesByLabel.ElementAt(i);
                var rect = rects[i];
                using (var paint = new SKPaint()) {
                    paint.Style = SKPaintStyle.StrokeAndFill;
                    paint.Color = entry.Color;
                    // Grows each segment from its bottom edge: at progress 0 it has zero height at
                    // the bottom, and at progress 1 it covers the rect exactly.
                    canvas.DrawRect(SKRect.Create(rect.Left, Math.Abs((rect.Top + rect.Height) * (1 - AnimationProgress) + rect.Top * AnimationProgress), rect.Width, rect.Height * AnimationProgress), paint);
                }
            }
        }

        protected void DrawBarAreas(SKCanvas canvas, SKRect[] rects, SKSize itemSize, float headerHeight) {
            if (rects.Length == 0) {
                return;
            }
            if (!(Entries is IEnumerable<GroupedEntry> items)) {
                return;
            }
            var entriesByLabel = items.OrderBy(x => x.Order).GroupBy(x => x.Label).SelectMany(x => x).ToArray();
            for (var i = 0; i < rects.Length; i++) {
                var entry = entriesByLabel.ElementAt(i);
                var rect = rects[i];
                // Fill alpha rises from 0 to 180 as AnimationProgress goes from 0 to 1.
                using (var paint = new SKPaint { Style = SKPaintStyle.Fill, Color = entry.Color.WithAlpha((byte)(180 * AnimationProgress)) }) {
                    // The top moves from the segment's bottom toward rect.Top + headerHeight while
                    // the height scales with progress, so at progress 1 the fill sits headerHeight
                    // below the raw rect at full height.
                    canvas.DrawRect(SKRect.Create(rect.Left, Math.Abs((rect.Top + rect.Height) * (1 - AnimationProgress) + (rect.Top + headerHeight) * AnimationProgress), rect.Width, rect.Height * AnimationProgress), paint);
                }
            }
        }

        /// <summary>
        /// Columns share the width left after n+1 margins: width 400, margin 20 and 3 labels give
        /// (400 - 80) / 3 ≈ 106.7 each. The height is whatever remains after one margin, the footer
        /// and the header.
        /// </summary>
        protected new SKSize CalculateItemSize(int width, int height, float footerHeight, float headerHeight) {
            var numLabels = Entries.GroupBy(x => x.Label).Count();
            var w = (width - (((numLabels + 1) * Margin))) / numLabels;
            var h = height - Margin - footerHeight - headerHeight;
            return new SKSize(w, h);
        }

        protected SKRect[] CalculateBars(SKSize itemSize, float origin, float headerHeight) {
            var points = new List<SKRect>();
            if (!(Entries is IEnumerable<GroupedEntry> items)) {
                return points.ToArray();
            }
            // Grouping after the Order sort keeps each column's entries in Order, which sets the
            // stacking sequence.
            var entriesByLabel = items.OrderBy(x => x.Order).GroupBy(x => x.Label);
            // The largest column total by absolute value; it maps to the full item height, so the
            // tallest column fills the area.
            var maxSum = entriesByLabel.Select(x => x.Sum(y => Math.Abs(y.Value))).DefaultIfEmpty(0).Max();
            for (var items1 = 0; items1 < entriesByLabel.Count(); items1++) {
                var x = Margin + items1 * (itemSize.Width + Margin);

                // Stacking starts at the bottom of the bar area and moves up.
                var bottomY = itemSize.Height;
                foreach (var entry in entriesByLabel.ElementAt(items1)) {
                    var scaleValue = Math.Abs(entry.Value);
                    // With a height of 200, maxSum 8 and a value of 2, the segment is 50 px tall.
                    // The first such segment spans 150 to 200, and the next one sits directly
                    // above it.
                    var val = itemSize.Height * scaleValue / maxSum;

                    bottomY = bottomY - val;
                    var rect = SKRect.Create(x, bottomY, itemSize.Width, val);

                    points.Add(rect);
                }
            }
            return points.ToArray();
        }

        private SKPoint[] CalculateLabelPoints(SKSize itemSize) {
            var points = new List<SKPoint>();
            if (!(Entries is IEnumerable<GroupedEntry> items)) {
                return points.ToArray();
            }
            // Grouped after the Order sort, so column order follows Order; this matches
            // CalculateBars and the footer labels, which group the same way.
            var entriesByLabel = items.OrderBy(x => x.Order).GroupBy(x => x.Label);
            for (var i = 0; i < entriesByLabel.Count(); i++) {
                // Column center: with width 100 and margin 20, columns 0 and 1 center at 70 and
                // 190.
                var x = Margin + (itemSize.Width / 2) + (i * (itemSize.Width + Margin));
                points.Add(new SKPoint(x, 0));
            }
            return points.ToArray();
        }

        protected SKPoint[] CalculatePoints(SKSize itemSize, float origin, float headerHeight) {
            var points = new List<SKPoint>();
            if (!(Entries is IEnumerable<GroupedEntry> items)) {
                return points.ToArray();
            }
            // There is no Order sort here, so column order follows each label's first appearance
            // in Entries.
            var entriesByLabel = items.GroupBy(x => x.Label);
            for (var i = 0; i < entriesByLabel.Count(); i++) {
                var y = origin;
                foreach (var entry in entriesByLabel.ElementAt(i)) {
                    var val = entry.Value;
                    // Segments are scaled by MaxValue here, not by the largest column total as in
                    // CalculateBars.
                    var segmentHeight = itemSize.Height * val / MaxValue;

                    // Each y builds on the previous one minus this segment's height, blended with
                    // AnimationProgress.
                    y = ((1 - AnimationProgress + (y - segmentHeight)) * AnimationProgress);
                    var x = Margin + (itemSize.Width / 2) + (i * (itemSize.Width + Margin));
                    var point = new SKPoint(x, y);

                    points.Add(point);
                }
            }
            return points.ToArray();
        }

        protected void DrawFooter(SKCanvas canvas, string[] labels, SKRect[] labelSizes, SKPoint[] points, SKSize itemSize, int height, float footerHeight) {
            // Labels sit Margin below the top of the footer band. Only LabelColor is passed
            // because DrawLabels reads colors[0] alone.
            DrawLabels(canvas, labels, points.Select(p => new SKPoint(p.X, height - footerHeight + Margin)).ToArray(), labelSizes, Entries.Select(x => LabelColor).Take(1).ToArray(), LabelOrientation, false, itemSize, height);
        }

        protected void DrawLabels(SKCanvas canvas, string[] texts, SKPoint[] points, SKRect[] sizes, SKColor[] colors, Orientation orientation, bool isTop, SKSize itemSize, float height) {
            // Labels pair by index with points and sizes, so texts and sizes need at least as many
            // items as points.
            if (points.Length == 0) {
                return;
            }
            var maxSize = sizes.Max(x => x.Width);

            for (var i = 0; i < points.Length; i++) {
                var text = texts[i];
                var point = points[i];

                if (string.IsNullOrEmpty(text)) {
                    continue;
                }
                // Restores the canvas after each label so the rotations and translations don't
                // accumulate.
                using (new SKAutoCanvasRestore(canvas)) {
                    using (var paint = new SKPaint()) {
                        paint.Typeface = Typeface;
                        paint.TextSize = LabelTextSize;
                        paint.IsAntialias = true;
                        paint.Color = colors[0];
                        paint.IsStroke = false;
                        var sizes1 = sizes[i];

                        var drawText = text;

                        if (orientation == Orientation.Vertical) {
                            var val = point.Y;
                            if (isTop) {
                                val -= sizes1.Width;
                            }

                            // After the 90-degree turn, the first translate argument moves the
                            // text down the canvas and the negated second moves it right, so
                            // vertical text runs downward near point.X.
                            canvas.RotateDegrees(90);
                            canvas.Translate(val, -point.X + sizes1.Height / 2);
                        }
                        else {
                            // Labels wider than a column are cut to three characters, then to one
                            // if still too wide, with the bounds re-measured after each cut.
                            if (sizes1.Width > itemSize.Width) {
                                drawText = drawText.Substring(0, Math.Min(3, drawText.Length));
                                paint.MeasureText(drawText, ref sizes1);
                            }
                            if (sizes1.Width > itemSize.Width) {
                                drawText = drawText.Substring(0, Math.Min(1, drawText.Length));
                                paint.MeasureText(drawText, ref sizes1);
                            }

                            var val = point.Y;
                            if (isTop) {
                                val -= sizes1.Height;
                            }
                            // Centers the text horizontally on the point; top labels are raised by
                            // their own height.
                            canvas.Translate(point.X - sizes1.Width / 2, val);
                        }
                        canvas.DrawText(drawText, 0, 0, paint);
                    }
                }
            }
        }

        protected void DrawHeader(SKCanvas canvas, string[] labels, SKRect[] labelSizes, SKPoint[] points, SKSize itemSize, int height, float headerHeight) {
            // Header labels end Margin above the bar area. The per-entry fading colors are built,
            // but DrawLabels uses only the first one.
            DrawLabels(canvas, labels, points.Select(p => new SKPoint(p.X, headerHeight - Margin)).ToArray(), labelSizes, Entries.Select(x => x.Color.WithAlpha((byte)(255 * AnimationProgress))).ToArray(), Orientation.Horizontal, true, itemSize, height);
        }
    }
}
