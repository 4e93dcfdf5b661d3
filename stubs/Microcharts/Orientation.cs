// Small stand-in for the Microcharts package (not served by NuGet here), written from its callers.
namespace Microcharts {
    /// <summary>
    /// Direction in which label text runs; Vertical text is rotated 90 degrees and reads downward.
    /// </summary>
    public enum Orientation {
        Horizontal,
        Vertical
    }
}
