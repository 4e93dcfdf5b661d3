/*
 * Two floating action button sizes: the normal size and a mini size.
 */
namespace iTimeKeep
{
    public enum FloatingActionButtonSize
    {
        Normal,
        Mini
    }
}
