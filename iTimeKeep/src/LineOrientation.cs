/*
 * Two orientations a line may take: vertical or horizontal.
 */
namespace iTimeKeep
{
    public enum LineOrientation
    {
        Vertical,
        Horizontal
    }
}
