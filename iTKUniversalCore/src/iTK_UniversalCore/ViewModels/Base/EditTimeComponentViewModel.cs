/*
 * Abstract base for view models that edit part of a time entry: it hands the name and optional
 * services to ViewModelBase and keeps the entry, which only subclasses may replace.
 */
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;


namespace iTK_UniversalCore.ViewModels.Base
{
    public abstract class EditTimeComponentViewModel : ViewModelBase
    {
        public TimeEntryModel CurrentTimeEntry { get; protected set; }

        protected EditTimeComponentViewModel(string name, TimeEntryModel timeEntryModel, INavigationService navigationService = null, ITelemetry telemetry = null, IViewManager viewManager = null, IMessengerService messengerService = null) : base(name, navigationService, telemetry, viewManager, messengerService) {
            CurrentTimeEntry = timeEntryModel;
        }
    }
}
