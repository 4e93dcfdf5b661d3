/*
 * Three placement choices for a bitmap along an axis: start, center or end.
 */
namespace iTimeKeep
{
    public enum BitmapAlignment
    {
        Start,
        Center,
        End
    }
}
