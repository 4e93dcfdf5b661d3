/*
 * Holds a photo file name and a string TaskCompletionSource handed in by whoever opens the
 * cropping page. The Done command only pops this view off the stack; nothing in this class
 * completes Base64Result, so the code that holds the same source must complete it.
 */
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using System.Threading.Tasks;

namespace iTK_UniversalCore.ViewModels
{
    public class PhotoCroppingViewModel : ViewModelBase
    {
        private string _fileName;

        /// <summary>
        /// The caller keeps this same instance and awaits its Task; the Base64Result property
        /// exposes it and allows it to be swapped.
        /// </summary>
        private TaskCompletionSource<string> _base64Result;

        // Reference to the main View Manager
        private IViewManager _viewManager;

        public PhotoCroppingViewModel(string name, string fileName, TaskCompletionSource<string> base64Result, INavigationService navigationService = null, ITelemetry telemetry = null, IViewManager viewManager = null, IMessengerService messengerService = null) : base(name, navigationService, telemetry, viewManager, messengerService)
        {
            _fileName = fileName;
            _base64Result = base64Result;

            // Kept separately from the base class, so DoneHandler can pop this view; a null
            // argument is resolved from Factory.
            _viewManager = viewManager ?? Factory.Resolve<iTimeKeep.Client.ViewModels.IViewManager>();

            DoneCommand = new AsyncCommand(DoneHandler, "DoneCommand", this);
        }

        public string FileName
        {
            get { return _fileName; }
            set { SetValue(ref _fileName, value); }
        }

        public TaskCompletionSource<string> Base64Result
        {
            get { return _base64Result; }
            set { _base64Result = value; }
        }

        public AsyncCommand DoneCommand { get; private set; }

        private Task DoneHandler()
        {
            // Pops this specific instance, then returns an already-completed task, since there is
            // nothing to await.
            _viewManager.PopView(this);
            return Task.CompletedTask;
        }
    }
}
