// Stand-in for the Xam.Plugin.Media package (not served by NuGet here), written from the app's calls.
namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Medium
    }

    public enum CameraDevice
    {
        Front
    }

    /// <summary>How to take and keep a photo.</summary>
    public class StoreCameraMediaOptions
    {
        /// <summary>Folder for the photo.</summary>
        public string Directory { get; set; }

        public bool SaveToAlbum { get; set; }

        public PhotoSize PhotoSize { get; set; }

        public CameraDevice DefaultCamera { get; set; }
    }

    /// <summary>How to hand back a picked photo.</summary>
    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
    }
}
