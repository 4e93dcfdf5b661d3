/*
 * Holds the URL of the video shown on the PlayTutorialVideo screen.
 */
namespace iTK_UniversalCore.ViewModels
{
    public class VideoPlayerViewModel : ViewModelBase
    {
        public VideoPlayerViewModel(string url) : base("PlayTutorialVideo")
        {
            VideoURL = url;
        }
        public string VideoURL { get; set; }
    }
}
