// Small stand-in for the Microcharts package (not served by NuGet here), written from its callers.
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

namespace Microcharts {
    /// <summary>
    /// Base of every chart: holds the entries and shared settings, clears the canvas and lets the
    /// concrete chart draw its content.
    /// </summary>
    public abstract class Chart {
        private float? minValue;
        private float? maxValue;

        public IEnumerable<ChartEntry> Entries { get; set; }

        /// <summary>Gap in pixels around and between the drawn items.</summary>
        public float Margin { get; set; } = 20;

        public float LabelTextSize { get; set; } = 16;

        /// <summary>Typeface of all chart text; null uses the default one.</summary>
        public SKTypeface Typeface { get; set; }

        public SKColor BackgroundColor { get; set; } = SKColors.White;

        public SKColor LabelColor { get; set; } = SKColors.Gray;

        /// <summary>
        /// Tells a host view to animate the chart by moving AnimationProgress from 0 to 1; the
        /// chart itself only draws the state that AnimationProgress gives.
        /// </summary>
        public bool IsAnimated { get; set; } = true;

        /// <summary>0 draws the chart collapsed, 1 draws it whole.</summary>
        public float AnimationProgress { get; set; } = 1;

        /// <summary>Lowest value of the scale; unless set, the smallest entry value or 0.</summary>
        public float MinValue {
            get => minValue ?? Math.Min(0, Values.DefaultIfEmpty(0).Min());
            set => minValue = value;
        }

        /// <summary>Highest value of the scale; unless set, the largest entry value or 0.</summary>
        public float MaxValue {
            get => maxValue ?? Math.Max(0, Values.DefaultIfEmpty(0).Max());
            set => maxValue = value;
        }

        private IEnumerable<float> Values => Entries?.Select(x => x.Value) ?? Enumerable.Empty<float>();

        public void Draw(SKCanvas canvas, int width, int height) {
            canvas.Clear(BackgroundColor);
            DrawContent(canvas, width, height);
        }

        public abstract void DrawContent(SKCanvas canvas, int width, int height);

        protected SKPaint CreateTextPaint(SKColor color) {
            return new SKPaint {
                Typeface = Typeface,
                TextSize = LabelTextSize,
                IsAntialias = true,
                Color = color,
                IsStroke = false
            };
        }

        /// <summary>
        /// Bounds of each text at LabelTextSize in Typeface; an empty or null text gives an empty
        /// rect.
        /// </summary>
        protected SKRect[] MeasureLabels(string[] labels) {
            using (var paint = CreateTextPaint(LabelColor)) {
                return labels.Select(text => {
                    var bounds = SKRect.Empty;
                    if (!string.IsNullOrEmpty(text)) {
                        paint.MeasureText(text, ref bounds);
                    }
                    return bounds;
                }).ToArray();
            }
        }

        /// <summary>
        /// Height of a label band: Margin plus the tallest text, or the widest one when the text is
        /// vertical.
        /// </summary>
        protected float CalculateFooterHeaderHeight(SKRect[] sizes, Orientation orientation) {
            if (sizes.Length == 0) {
                return Margin;
            }
            var extent = orientation == Orientation.Vertical ? sizes.Max(x => x.Width) : sizes.Max(x => x.Height);
            return Margin + extent;
        }
    }
}
