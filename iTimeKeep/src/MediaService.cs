/*
 * Gets a photo from the camera or the gallery and sends it through a cropping view, returning the
 * string the cropping view model produces. Both entry points return an empty string when no file
 * comes back. They also return an empty string after showing a message modal when the source is
 * unavailable. Files at or above the size limit raise ImageTooLargeException and never reach the
 * cropper.
 */
using System;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTK_UniversalCore;
using iTK_UniversalCore.ViewModels;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using FileSystem = Xamarin.Essentials.FileSystem;

namespace iTimeKeep
{
    public class MediaService : IMediaService
    {
        /// <summary>
        /// Byte limit compared with the photo stream's length; a stream of exactly 10,000,000 bytes
        /// is already rejected.
        /// </summary>
        private const int MaxSizeUpload = 10000000;
        private readonly IViewManager _viewManager;
        
        public MediaService(IViewManager? viewManager = null)
        {
            // When no view manager is passed in, one is resolved from Factory.
            _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
        }
        
        public async Task<string> TakePhoto()
        {
            if (!CrossMedia.Current.IsCameraAvailable || 
                !CrossMedia.Current.IsTakePhotoSupported)
            {
                await _viewManager.OpenModalView(ModalFactory.Ok("No Camera", "No camera available."));
                return string.Empty;
            }

            // Photos go under the iTimekeep directory at medium size, are not saved to the album,
            // and start with the front camera.
            var options = new StoreCameraMediaOptions
            {
                Directory = "iTimekeep",
                SaveToAlbum = false,
                PhotoSize = PhotoSize.Medium,
                DefaultCamera = CameraDevice.Front
            };

            var file = await CrossMedia.Current.TakePhotoAsync(options);

            // A null file, for example when no photo comes back, gives an empty string instead of
            // opening the cropper.
            if (file == null)
                return string.Empty;

            return await SendToImageCrop(file);
        }

        public async Task<string> PickPhoto()
        {
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await _viewManager.OpenModalView(ModalFactory.Ok("Photos Not Supported", "Permission not granted to photos."));
                return string.Empty;
            }

            var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions{ PhotoSize = PhotoSize.Medium });
 
            if (file == null)
                return String.Empty;
            
            return await SendToImageCrop(file);
        }

        /// <summary>
        /// The file is disposed once the cropped result has come back.
        /// </summary>
        private async Task<string> SendToImageCrop(MediaFile file)
        {
            string result = string.Empty;
            if (file.GetStream().Length < MaxSizeUpload)
            {
                result = await OpenImageCrop(file.Path);
            }
            else
                throw new ImageTooLargeException();
            
            file.Dispose();
            return result;
        }

        /// <summary>
        /// Gives the cropping view model a TaskCompletionSource and, after pushing the view, waits
        /// until that model sets its string result.
        /// </summary>
        private async Task<string> OpenImageCrop(string imageFile)
        {
            var base64Result = new TaskCompletionSource<string>();
            await _viewManager.PushView(new PhotoCroppingViewModel("PhotoCroppingViewModel", imageFile, base64Result));
            return await base64Result.Task;
        }
    }
}
