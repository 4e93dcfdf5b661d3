// Small stand-in for the Microcharts package (not served by NuGet here), written from its callers.
using SkiaSharp;

namespace Microcharts {
    /// <summary>
    /// One value of a chart with its texts and colours.
    /// </summary>
    public class ChartEntry {
        public ChartEntry(float value) {
            Value = value;
        }

        public float Value { get; }

        /// <summary>Text shown under the entry (footer) or beside a pie slice.</summary>
        public string Label { get; set; }

        /// <summary>Text shown for the value itself, above the plot area.</summary>
        public string ValueLabel { get; set; }

        /// <summary>Colour of the bar, point, line segment or slice.</summary>
        public SKColor Color { get; set; } = SKColors.Black;

        /// <summary>Colour of the value label (and of the label on a pie chart).</summary>
        public SKColor TextColor { get; set; } = SKColors.Gray;
    }
}
