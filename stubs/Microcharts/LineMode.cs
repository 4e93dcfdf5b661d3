// Small stand-in for the Microcharts package (not served by NuGet here), written from its callers.
namespace Microcharts {
    /// <summary>
    /// How a LineChart joins its points: not at all, with curves, or with straight segments.
    /// </summary>
    public enum LineMode {
        None,
        Spline,
        Straight
    }
}
