using Splat;
using iTimeKeep.Client.ViewModels;

namespace iTK_UniversalCore
{
    /// <summary>
    /// Sentinel class that represents an item that allows the user to load more timecards.
    /// </summary>
    public class LoadMoreTimecardsItem
    {
        /// <summary>
        /// Placed at the end of a list as a marker row; selecting it runs actionCommand to fetch
        /// further timecards.
        /// </summary>
        public LoadMoreTimecardsItem(string loadMoreLabel, IAsyncCommand actionCommand)
        {
            this.LoadMoreLabel = loadMoreLabel;
            this.ActionCommand = actionCommand;
        }

        public string LoadMoreLabel { get; set; }
        public IAsyncCommand ActionCommand { get; set; }
    }

}
