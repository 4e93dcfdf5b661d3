/*
 * Contract for showing and closing a feed view and reporting whether it is shown.
 */
namespace iTimeKeep.Client.Services
{
  public interface IAppBoyService
  {
    bool IsShowingFeeds { get; }
    void ShowFeeds();
    void CloseFeeds();
  }
}
