// Stand-in for the Xam.Plugin.Media package (not served by NuGet here), written from the app's calls.
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        bool IsCameraAvailable { get; }

        bool IsTakePhotoSupported { get; }

        bool IsPickPhotoSupported { get; }

        /// <summary>The photo taken, or null when the user cancels.</summary>
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);

        /// <summary>The photo picked, or null when the user picks none.</summary>
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options);
    }
}
