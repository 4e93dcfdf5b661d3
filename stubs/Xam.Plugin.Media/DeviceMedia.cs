// Stand-in for the Xam.Plugin.Media package (not served by NuGet here), written from the app's calls.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    /// <summary>
    /// The media of this device: it has no camera, and its gallery hands back the image file named
    /// by the environment variable ITK_PICK_PHOTO (no variable: the user picked nothing). The
    /// photo is handed back as it is, whatever size the options ask for.
    /// </summary>
    internal class DeviceMedia : IMedia
    {
        private const string PickPhotoVariable = "ITK_PICK_PHOTO";

        public bool IsCameraAvailable => false;

        public bool IsTakePhotoSupported => false;

        public bool IsPickPhotoSupported => true;

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            throw new NotSupportedException("This device has no camera.");
        }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options)
        {
            var path = Environment.GetEnvironmentVariable(PickPhotoVariable);
            if (string.IsNullOrEmpty(path))
            {
                return Task.FromResult<MediaFile>(null);
            }
            if (!File.Exists(path))
            {
                throw new FileNotFoundException(PickPhotoVariable + " names no file.", path);
            }
            return Task.FromResult(new MediaFile(Path.GetFullPath(path)));
        }
    }
}
