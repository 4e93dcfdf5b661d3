/*
 * Exposes one check, IsRoot, which returns a bool.
 */
namespace iTimeKeep
{
    public interface IRootDetectionService
    {
        bool IsRoot();
    }
}
