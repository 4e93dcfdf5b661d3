/*
 * Shows a full-page splash built in code for the video player view model. The page takes the
 * primary accent colour as its background, and its only content is a label styled by the AppLogo
 * resource and centred vertically.
 */
using Xamarin.Forms; 

using iTK_UniversalCore.ViewModels;

using iTimeKeep.Client;
using static iTimeKeep.Helper;

namespace iTimeKeep
{
    public class VideoPlayerPage : ContentPageBase<VideoPlayerViewModel>
    {
        public VideoPlayerPage(VideoPlayerViewModel vm) : base(vm)
        {
            BackgroundColor = Colors.PrimaryAccentColor;
            Content = GetSplashImageBackground();
        }

        View GetSplashImageBackground()
        {
            var label = new Label();

            label.Style = Application.Current.Resources.Get<Style>("AppLogo");

            label.VerticalOptions = LayoutOptions.Center;
            return label;
        }
    }
}
