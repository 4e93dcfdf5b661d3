/*
 * Orientation values, plus callback signatures that pass a new orientation or a screen width.
 */
namespace iTimeKeep
{
    public delegate void OnOrientationChangedHandler(Orientation orientation);
    public delegate void OnScreenSizeChangedHandler(double width);

    public enum Orientation
    {
        Portrait,
        Landscape,
        Inderteminated,
    }
}
