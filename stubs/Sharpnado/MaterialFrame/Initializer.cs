// Stand-in for the Sharpnado.MaterialFrame package (not served by NuGet here), written from the app's calls.
namespace Sharpnado.MaterialFrame
{
    /// <summary>
    /// The app calls this once at start. The package's platform renderers would be set up here; the
    /// stand-in has none, so there is nothing to do.
    /// </summary>
    public static class Initializer
    {
        public static void Initialize(bool loggerEnabled, bool debugLogEnabled)
        {
        }
    }
}
