/*
 * Contract for checking internet access and starting or stopping listening, with isListening
 * reporting which.
 */
namespace iTimeKeep.Client.Services
{
  public interface IConnectivityService
  {
    bool isListening { get; }

    bool HasInternet();
    void StartListening();
    void StopListening();
  }
}
