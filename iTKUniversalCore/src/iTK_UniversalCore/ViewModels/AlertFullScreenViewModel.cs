namespace iTK_UniversalCore.ViewModels
{
    /// <summary>
    /// A full-screen message that blocks the app at startup (no network, rooted device). The page
    /// shows only the message; it has no buttons.
    /// </summary>
    public class AlertFullScreenViewModel : ViewModelBase
    {
        public AlertFullScreenViewModel(string alertMessage) : base("AlertFullScreen")
        {
            _alertMessage = alertMessage;
        }

        string _alertMessage;
        public string AlertMessage
        {
            get => _alertMessage;
            set => SetValue(ref _alertMessage, value);
        }
    }
}
