// Stand-in for the Xamarin.Essentials device APIs (the package's reference build throws on this machine), written from the app's calls: FileSystem is only named by MediaService's `using FileSystem = ...` alias, which needs the type to exist; no member is called.
namespace Xamarin.Essentials
{
    public static class FileSystem
    {
    }
}
