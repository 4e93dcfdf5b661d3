/*
 * Declares an internal contract whose single method returns an int.
 */
namespace iTK_UniversalCore.PlatformServices
{
    internal interface IEnvironment
    {
        int GetInfo();
    }
}
