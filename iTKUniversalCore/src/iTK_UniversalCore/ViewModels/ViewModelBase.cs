/*
 * Serves as the base for view models: it resolves navigation, telemetry, view manager and
 * messenger from Factory when none are passed, and wraps lifecycle handlers in AsyncCommands.
 * Those commands call virtual hooks (OnViewLoaded, OnViewClosing, OnSleep, OnResume) that
 * subclasses override. A connectivity subscription keeps Offline current. When a subclass opts in,
 * it also stores the message and, if this type is on top, offers to sync changes made while
 * offline. The ExecuteWithPossibleError family runs work, clears the busy indicator, and turns
 * exceptions into error modals. Dispose removes the subscription.
 */
using System;
using System.Threading.Tasks;
using iTK_UniversalCore.ViewModels;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;
using Splat;

namespace iTK_UniversalCore.ViewModels
{
    public class ViewModelBase : ObservableObject, IDisposable, IEnableLogger
    {
		public delegate void ShowBusyIndicatorHandler(bool busy, string waitText, float progress = -1);
        public event ShowBusyIndicatorHandler OnBusyIndicatorRequested;

        private readonly IMessengerService _messengerService;
        private bool _offline;
        /// <summary>
        /// Holds the last connectivity message; it is set only for view models that opt into sync
        /// on reconnect, and is cleared after a successful sync.
        /// </summary>
        private ConnectivityMessage connectivityMessage;
        /// <summary>
        /// Set while a pop to root is in progress, so repeated ProcessQuickLink calls return early
        /// instead of popping again.
        /// </summary>
        private bool _poppingToRootForLink;


        public ViewModelBase(string name = null, INavigationService navigationService = null, ITelemetry telemetry = null,
            IViewManager viewManager = null, IMessengerService messengerService = null)
        {
            Navigation = navigationService ?? Factory.Resolve<INavigationService>();
            EventTracker = telemetry ?? Factory.Resolve<ITelemetry>();
            ViewManager = viewManager ?? Factory.Resolve<IViewManager>();
            _messengerService = messengerService ?? Factory.Resolve<IMessengerService>();
            BackCommand = new AsyncCommand(BackHandler, "BackCommand", this, true);
            LoadView = new AsyncCommand(LoadViewHandler, "LoadView", this, true);
            CloseView = new AsyncCommand(CloseViewHandler, "CloseView", this, true);
            SleepView = new AsyncCommand(SleepViewHandler, "SleepView", this, true);
            ResumeView = new AsyncCommand(ResumeViewHandler, "ResumeView", this, true);
            ExecuteBeforePopViewCommand = new AsyncCommand(ExecuteBeforePopViewHandler, "ExecuteBeforePopView", this, true);
			
            BlockAllCommands = false;
            Name = name;

            this.Log().Debug(GetType().Name + " created");


            // The subscription stays active until Dispose unsubscribes with the same subscriber
            // and key.
            SubscribeMessages();
        }

        private void SubscribeMessages()
        {
            _messengerService.Subscribe<ConnectivityMessage>(this, "ConnectivityChanged",
                async (message) =>
                {
                    // Offline is true for any status other than Connection, and it is updated
                    // before the opt-in check, so every view model tracks it.
                    Offline = message.Status != ConnectivityType.Connection;

                    if (!ExecuteSyncWhenConnectionBack)
                        return;
                    ConnectivityChanged(message);
                    // Compares types, not instances, so two live instances of the same type can
                    // both pass this check.
                    if (ViewManager.TopViewModel().GetType() == GetType())
                        await ExecuteSync();
                });
        }

        /// <summary>
        /// Subclasses override this to return true to store connectivity messages and offer a sync
        /// when the connection returns.
        /// </summary>
        protected virtual bool ExecuteSyncWhenConnectionBack => false;

        protected virtual Task ExecuteBeforePopViewHandler()
        {
            return Task.FromResult(0);
        }


        /// <summary>
        /// The finalizer only logs; releasing the subscription is left to Dispose.
        /// </summary>
        ~ViewModelBase()
        {
            this.Log().Debug(GetType().Name + " destroyed");

        }

        public INavigationService Navigation { get; }

        public ITelemetry EventTracker { get; }

        public IViewManager ViewManager { get; }

        /// <summary>
        /// Does nothing when no handler is attached to OnBusyIndicatorRequested.
        /// </summary>
        public virtual void RequestBusyIndicator(bool busy, string waitText = null, float progress = -1)
        {
            if (OnBusyIndicatorRequested != null)
            {
                OnBusyIndicatorRequested(busy, waitText, progress);
            }
        }

        protected virtual Task OnViewLoaded()
        {
            return Task.FromResult(0);
        }

        /// <summary>
        /// ExecuteSync runs before quick-link handling, and it does nothing unless a stored message
        /// reports Connection.
        /// </summary>
        public virtual async Task ExecuteAlwaysOnAppearing()
        {
            await ExecuteSync();
            await ProcessQuickLink();
        }

        protected virtual Task<bool> OnViewClosing()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// On sleep, navigation is suspended and a ProtectiveViewModel is pushed over the current
        /// view.
        /// </summary>
        protected virtual async Task OnSleep()
        {
            await ProtectView();
        }

        protected virtual Task OnResume()
        {
            return Task.FromResult(0);
        }

        /// <summary>
        /// Nothing happens without a pending link; the link itself is not cleared here. On resume this
        /// runs more than once (the page's appearing, then the re-runs after the lock screen's pop): only
        /// the first pass goes back to My Time, as a later one would pop the page the link opened there.
        /// </summary>
        protected virtual async Task ProcessQuickLink()
        {
            if (SettingsApp.Current().Link == null || _poppingToRootForLink)
                return;
            // The flag is set before the await, so a call arriving during the pop sees it and
            // returns.
            _poppingToRootForLink = true;

            this.Log().Debug("QuickLink: Navigating back to MyTimePage to process link");
            await ViewManager.PopToRootAsync();
            _poppingToRootForLink = false;
        }

        #region Command handlers

        public IAsyncCommand BackCommand { get; private set; }

        public IAsyncCommand LoadView { get; private set; }

        public IAsyncCommand CloseView { get; private set; }

        public IAsyncCommand SleepView { get; private set; }

        public IAsyncCommand ResumeView { get; private set; }

        public IAsyncCommand ExecuteBeforePopViewCommand { get; private set; }


        /// <summary>
        /// Pops this view model through the view manager; subclasses can override this to intercept
        /// back navigation.
        /// </summary>
        protected virtual async Task BackHandler()
        {
            await ViewManager.PopView(this);
        }

        /// <summary>
        /// The page view is tracked under Name, which may be null when no name was given.
        /// </summary>
        protected virtual async Task LoadViewHandler()
        {
            EventTracker.TrackPageView(Name);
            await OnViewLoaded();
        }

        protected virtual async Task CloseViewHandler()
        {
            await OnViewClosing();
        }

        protected virtual async Task SleepViewHandler()
        {
            await OnSleep();
        }

        protected virtual async Task ResumeViewHandler()
        {
            await OnResume();
        }

        protected virtual async Task ProtectView()
        {
            Navigation.SuspendNavigation();
            await ViewManager.PushView(new ProtectiveViewModel());
        }

        #endregion

        public bool BlockAllCommands { get; set; }

        public string Name { get; private set; }

        /// <summary>
        /// Raises a change notice on every set, even when the value is unchanged.
        /// </summary>
        public bool Offline
        {
            get { return _offline; }
            set
            {
                _offline = value;
                OnPropertyChanged(nameof(Offline));
            }
        }


        protected async Task Open_ModalPopupIfError(GenericError theError, bool clearBusyIndicator = true, Func<Task> continueWith = null, Func<Task> okAction = null)
        {
            if (clearBusyIndicator) RequestBusyIndicator(false, "");
            // okAction runs only after an error is dismissed; continueWith runs either way.
            await ModalFactory.PopupIfError(theError, ViewManager, continueWith ?? (iTimeKeepUtils.IsError(theError) ? okAction : null));

        }

        /// <summary>
        /// Subclasses that override this should call the base method, or the connectivity
        /// subscription stays in place.
        /// </summary>
        public virtual void Dispose()
        {
            _messengerService.Unsubscribe<ConnectivityMessage>(this, "ConnectivityChanged");
        }



        /// <summary>
        ///  Executes a passed function and if there are a raise of exceptions it shows a dialog while using the errorText as message
        /// </summary>
        /// <param name="func">The function to execute</param>
        /// <param name="errorText">Message of the error dialog</param>
        /// <param name="continueWithInCaseOfError">Optional: the function to continue after the error dialog is closed</param>
        /// <returns></returns>
        protected async Task<T> ExecuteWithPossibleError<T>(Func<Task<T>> func, string errorText, Func<Task> continueWithInCaseOfError=null)
        {
	        // On an exception this default is returned, for example null for reference types or 0
	        // for int, so callers cannot tell a failure from a real default result.
	        T retObject = default(T);


            try
            {

                retObject = await func.Invoke();
                // The busy indicator is cleared on success as well, so callers can turn it on
                // before calling.
                RequestBusyIndicator(false, "");
            }
            catch (Exception e)
            {
                // Resolves telemetry from Factory here rather than using EventTracker.
                Factory.Resolve<ITelemetry>().TrackException(e);
                RequestBusyIndicator(false, "");
                // continueWithInCaseOfError is handed to the modal instead of being awaited here.
                await ViewManager.OpenModalView(ModalFactory.Ok("Error", errorText, continueWithInCaseOfError));

            }

            return retObject;

        }


        protected async Task ExecuteWithPossibleError(Func<Task> func, string errorText, Func<Task> continueWithInCaseOfError = null)
        {
            try
            {
                await func.Invoke();
                RequestBusyIndicator(false, "");
            }
            catch (Exception e)
            {
                Factory.Resolve<ITelemetry>().TrackException(e);
                RequestBusyIndicator(false, "");
                await ViewManager.OpenModalView(ModalFactory.Ok("Error", errorText, continueWithInCaseOfError));

            }

        }

		/// <summary>
		/// ApiCallException is caught first because the general clause below would otherwise take
		/// it; its label and description become the modal's title and text.
		/// </summary>
		protected async Task ExecuteWithPossibleError(Func<Task> func, Func<Task> continueWithInCaseOfError = null)
		{
			try
			{
				await func.Invoke();
				RequestBusyIndicator(false, "");
			}
			catch (ApiCallException e)
			{
				RequestBusyIndicator(false, "");
				EventTracker?.TrackException(e);
				await ViewManager.OpenModalView(ModalFactory.Ok(e.APIError.ErrorLabel,e.APIError.ErrorDescription, continueWithInCaseOfError));
			}
			catch (Exception e)
			{
				RequestBusyIndicator(false, "");
				// For other exceptions the continuation is awaited directly after
				// LogAndDisplayError, rather than being passed to a modal.
				await ViewManager.LogAndDisplayError(e);
				if (continueWithInCaseOfError != null)
					await continueWithInCaseOfError();
			}

		}


		/// <summary>
		/// Swallows every exception without logging or showing anything; only the busy indicator is
		/// cleared and the continuation is run.
		/// </summary>
		protected async Task ExecuteWithPossibleErrorNoModal(Func<Task> func, Func<Task> continueWithInCaseOfError = null)
		{
			try
			{
				await func.Invoke();
				RequestBusyIndicator(false, "");
			}
			catch 
			{
				RequestBusyIndicator(false, "");
				if (continueWithInCaseOfError != null)
					await continueWithInCaseOfError();

			}

		}

		/// <summary>
		/// Offline is read at call time, and only the chosen function is invoked.
		/// </summary>
		protected Task<T> ExecuteOffline<T>(Func<Task<T>> funcOffline, Func<Task<T>> funcOnline)
		{
			return !Offline ? funcOnline.Invoke() : funcOffline.Invoke();
		}

		protected Task ExecuteOffline(Func<Task> funcOffline, Func<Task> funcOnline)
		{
			return !Offline ? funcOnline.Invoke() : funcOffline.Invoke();
		}

		private void ConnectivityChanged(ConnectivityMessage obj)
		{
			connectivityMessage = obj;
		}
		private async Task ExecuteSync()
		{
			// Acts only when a stored message reports Connection, which happens only for view
			// models that opt into sync on reconnect.
			if (connectivityMessage != null && connectivityMessage.Status == ConnectivityType.Connection)
			{
				var syncManager = Factory.Resolve<ISyncManager>();

				if (await syncManager.IsSomethingPendingToSync())
				{

					// The sync runs as the modal's continuation, so nothing is synced until the
					// dialog completes.
					await ViewManager.OpenModalView(ModalFactory.Ok("Sync data",
						"Your internet connection is back. We need to save the changes made during your offline period", async () =>
						{
							RequestBusyIndicator(true, "Synchronizing");
							try
							{
								await syncManager.SyncPendingItems();
								// Cleared only after SyncPendingItems returns without throwing, so
								// after a failed sync the message remains and the next ExecuteSync
								// offers the sync again.
								connectivityMessage = null;
							}
							finally
							{
								// In the finally block, so the indicator is cleared even when the
								// sync throws.
								RequestBusyIndicator(false, "");
							}

						}));

				}

			}
		}
	}
}
