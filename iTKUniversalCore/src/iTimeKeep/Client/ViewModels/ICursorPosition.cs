/*
 * Exposes a readable and writable integer cursor index.
 */
namespace iTimeKeep.Client.ViewModels
{
    public interface ICursorPosition
    {
        int Index { get; set; }
    }
}
