/*
 * Drives a time entries screen that lists entries grouped by work date for a period whose first
 * and last days come from app settings, with data held by a time card manager. When the view
 * loads, it loads that period if it isn't loaded yet, hooks the entry collection's change events
 * and subscribes to notifications. Commands then refresh, load seven earlier days, filter, add,
 * edit, duplicate and delete entries, start and stop timers, and run a multi-select mode.
 * NotifyTimeEntriesChangedEnabled is turned off during each load and back on afterwards, followed
 * by one WorkDateGroups change notification. Event handlers and messenger subscriptions made in
 * the constructor and OnViewLoaded are removed in Dispose.
 */
namespace iTK_UniversalCore.ViewModels
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;
	using iTimeKeep.Client;
	using iTimeKeep.Client.Services;
	using iTimeKeep.Client.ViewModels;
	using iTimeKeepContracts;
	using iTimeKeepSDK;
	using iTK_UniversalCore.Code;
	using iTK_UniversalCore.Controllers;
	using Splat;
	using iTK_UniversalCore.Manager;

	/// <summary>
	/// Groups, visible entries and selection state are rebuilt lazily from the manager's collection
	/// on every read, so they always reflect the current filter and data.
	/// </summary>
	public class MyTimeViewModel : TimeEntriesViewModelBase
	{
		readonly ITimerController _timerController;
		readonly ISyncManager _syncManager;
		readonly IVersionService _versionService;
		readonly IRemoteNotifications _remoteNotifications;
		readonly ITelemetry _telemetry;
		readonly IPropertyService _property;
		readonly IMessageManager _messageManager;
		readonly ISubscriptionService _subscriptionService;
		readonly IMessengerService _messengerService;
		readonly ITimeCardManager _timeCardManager;
		readonly IDeepLinkingManager _deepLinkingManager;
		readonly IFilterTimeCardsService _filterTimeCardsService;
		readonly ITimeEntriesService _timeEntriesService;
		readonly IWatchCommunicationService _watchCommunicationService;
		readonly IDeleteEntryService _deleteEntryService;

		bool _timeScoreEnabled;
		/// <summary>
		/// Backs CanLoadEarlierTimecards. It starts false and is set true only after OnViewLoaded
		/// has loaded the period.
		/// </summary>
		bool _canLoadEarlierTimercards;
		bool _noCurrentEntries;
		bool isPullingToRefresh;
		ApplicationNotification _currentNotification;
		protected override bool ExecuteSyncWhenConnectionBack => true;

		public AsyncCommand PullToRefreshCommand { get; private set; }

		public AsyncCommand AddNewTimecardCommand { get; private set; }

		public AsyncCommand RefreshDataCommand { get; private set; }

		public AsyncCommand<TimeEntryModel> EditTimecardCommand { get; private set; }

		public AsyncCommand<TimeEntryModel> DeleteCommand { get; private set; }

		public AsyncCommand<TimeEntryModel> ConfirmedDeleteCommand { get; private set; }

		public AsyncCommand<TimeEntryModel> DuplicateCommand { get; private set; }

		public AsyncCommand<TimeEntryModel> StartTimerCommand { get; private set; }

		public AsyncCommand<TimeEntryModel> StopTimerCommand { get; private set; }

		public AsyncCommand FilterTimecardsCommand { get; private set; }

		public AsyncCommand LoadMoreTimecardsCommand { get; private set; }

		public AsyncCommand ShowMonthlyBreakdownCommand { get; private set; }

		public AsyncCommand ShowDailyStatsCommand { get; private set; }

		public AsyncCommand SelectionModeCommand { get; private set; }

		public AsyncCommand SelectAllCommand { get; private set; }

		bool _allowQuickTimerToUse;

		/// <summary>
		/// Callers may pass any subset of services; each null argument falls back to
		/// Factory.Resolve, so the default constructor path needs only the default value providers.
		/// </summary>
		public MyTimeViewModel(TimecardDefaultValueProviderCollection defaultValueProviders, ITimeEntriesService timeEntriesService = null, IFilterTimeCardsService filterTimeCardsService = null,
							   IDeepLinkingManager deepLinkingManager = null, ITimeCardManager timeCardManager = null, IMessengerService messengerService = null, ISubscriptionService subscriptionService = null,
							   IMessageManager messageManager = null, IPropertyService property = null, ITelemetry telemetry = null, IRemoteNotifications remoteNotifications = null, IVersionService versionService = null,
							   ISyncManager syncManager = null, ITimerController timerController = null, IWatchCommunicationService watchCommunicationService = null, IDeleteEntryService deleteEntryService = null)
			: base("MyTime", null, null, null, null, null, null, null, null)
		{
			DefaultValueProviders = defaultValueProviders;
			_timeEntriesService = timeEntriesService ?? Factory.Resolve<ITimeEntriesService>();
			_filterTimeCardsService = filterTimeCardsService ?? Factory.Resolve<IFilterTimeCardsService>();
			_deepLinkingManager = deepLinkingManager ?? Factory.Resolve<IDeepLinkingManager>();
			_timeCardManager = timeCardManager ?? Factory.Resolve<ITimeCardManager>();
			_messengerService = messengerService ?? Factory.Resolve<IMessengerService>();
			_subscriptionService = subscriptionService ?? Factory.Resolve<ISubscriptionService>();
			_messageManager = messageManager ?? Factory.Resolve<IMessageManager>();
			_property = property ?? Factory.Resolve<IPropertyService>();
			_telemetry = telemetry ?? Factory.Resolve<ITelemetry>();
			_remoteNotifications = remoteNotifications ?? Factory.Resolve<IRemoteNotifications>();
			_versionService = versionService ?? Factory.Resolve<IVersionService>();
			_syncManager = syncManager ?? Factory.Resolve<ISyncManager>();
			_timerController = timerController ?? Factory.Resolve<ITimerController>();
			_watchCommunicationService = watchCommunicationService ?? Factory.Resolve<IWatchCommunicationService>();
			_deleteEntryService = deleteEntryService ?? Factory.Resolve<IDeleteEntryService>();

			// Must run before the Synchronize_Single calls below, because those lists read the
			// command properties and would otherwise hold nulls.
			InitializeCommands();

			// Two separate command groups are registered: refresh, back and load-more in one, and
			// edit, delete, confirmed delete and add in the other.
			CommandMonitor.Synchronize_Single(new List<ICommandSync> { RefreshDataCommand, BackCommand, LoadMoreTimecardsCommand });
			CommandMonitor.Synchronize_Single(new List<ICommandSync> { EditTimecardCommand, DeleteCommand, ConfirmedDeleteCommand, AddNewTimecardCommand });

			CanLoadEarlierTimecards = false;
			UseTimecardListFooter = false;


			// These bounds drive loading, the footer position in WorkDateGroups and
			// NoCurrentEntries. LoadMoreTimecardsHandler later moves PeriodStart back.
			PeriodStart = iTimeKeepUtils.ParseDateOnlyString(SettingsApp.Current().MyTimeFirstDay);
			PeriodEnd = iTimeKeepUtils.ParseDateOnlyString(SettingsApp.Current().MyTimeLastDay);

			// The quick timer is offered only when neither forced draft validation nor forced
			// timer submission is on. SetSelectionMode recomputes this with selection mode added
			// as a further condition.
			AllowQuickTimerToUse = !_property.ForceDraftValidation() && !_property.ForceTimerSubmission();
			NotifyTimeEntriesChangedEnabled = true;

			// REFRESH_ENTRIES and RefreshTimer both route to UpdateEntry. All three subscriptions
			// are removed in Dispose.
			_messengerService.Subscribe<MessageInvalidLink>(this as object, "QuickLinkInvalid", new Action<MessageInvalidLink>(InvalidLinkReceived));
			_messengerService.Subscribe<TimeEntryModel>(this as object, "REFRESH_ENTRIES", new Action<TimeEntryModel>(UpdateEntry));
			_messengerService.Subscribe<TimeEntryModel>(this as object, "RefreshTimer", new Action<TimeEntryModel>(UpdateEntry));
		}

		void InitializeCommands()
		{
			AddNewTimecardCommand = new AsyncCommand(AddTimecardHandler, "AddNewTimecardCommand", this);
			RefreshDataCommand = new AsyncCommand(RefreshDataHandler, "RefreshDataCommand", this);
			EditTimecardCommand = new AsyncCommand<TimeEntryModel>(EditTimecardHandler, "EditTimecardCommand", this);
			DeleteCommand = new AsyncCommand<TimeEntryModel>(DeleteHandler, "DeleteCommand", this);
			ConfirmedDeleteCommand = new AsyncCommand<TimeEntryModel>(ConfirmedDeleteHandler, "ConfirmedDeleteCommand", this);
			DuplicateCommand = new AsyncCommand<TimeEntryModel>(DuplicateHandler, "DuplicateCommand", this);
			StartTimerCommand = new AsyncCommand<TimeEntryModel>(StartTimerHandler, "StartTimerCommand", this, true);
			StopTimerCommand = new AsyncCommand<TimeEntryModel>(StopTimerHandler, "StopTimerCommand", this, true);
			FilterTimecardsCommand = new AsyncCommand(FilterTimeCardsHandler, "FilterTimecardsCommand", this);
			LoadMoreTimecardsCommand = new AsyncCommand(LoadMoreTimecardsHandler, "LoadMoreTimecardsCommand", this, false);
			ShowMonthlyBreakdownCommand = new AsyncCommand(ShowMonthlyBreakdownHandler, "ShowMonthlyBreakdownCommand", this, false);
			QuickTimerCommand = new AsyncCommand(QuickTimerHandler, "QuickTimerCommand", this, false);
			SelectionModeCommand = new AsyncCommand(SelectionModeHandler, "SelectionModeCommand", this);
			SelectAllCommand = new AsyncCommand(SelectAllHandler, "SelectAllCommand", this);
			SelectCommand = new AsyncCommand<TimeEntryModel>(SelectHandler, "SelectCommand", this);
		}

		#region Selection mode
		private Task SelectionModeHandler()
		{
			return SetSelectionMode(!SelectionMode);
		}

		/// <summary>
		/// Clears every day's selection over the unfiltered groups, so entries hidden by the filter
		/// are deselected too. It then stamps the mode on each group and each entry, and disables
		/// the quick timer while selecting. It completes synchronously.
		/// </summary>
		private Task SetSelectionMode(bool selectionMode)
		{
			SelectionMode = selectionMode;
			foreach (var workDate in WorkDateGroupsNoFiltered)
			{
				workDate.Collection.SelectAllTimeCardsByDayCommand.Execute(false);
				workDate.Collection.SelectionMode = SelectionMode;
			}

			foreach (var item in TimeEntriesNoFiltered)
			{
				item.SelectionMode = SelectionMode;
			}

			AllowQuickTimerToUse = !_property.ForceDraftValidation() && !_property.ForceTimerSubmission() && !SelectionMode;
			return Task.FromResult(0);
		}

		/// <summary>
		/// A first press outside selection mode only enters the mode and logs telemetry, without
		/// selecting anything. Inside the mode, if any visible entry is unselected, every day
		/// selects all; otherwise every day clears. For example, with 3 visible entries and 2
		/// selected, notAllSelected is true and all 3 become selected; a second press finds none
		/// unselected and clears them.
		/// </summary>
		private async Task SelectAllHandler()
		{
			if (!SelectionMode)
			{
				await SelectionModeHandler();
				TrackCustomEvents.MultiSelectUsed(_telemetry);
				return;
			}

			if (TimeEntries.IsNullOrEmpty()) return;

			var notAllSelected = TimeEntries.Any(x => !x.IsSelected);
			foreach (var workDate in WorkDateGroups)
			{
				workDate.Collection.SelectAllTimeCardsByDayCommand.Execute(notAllSelected);
			}
		}

		/// <summary>
		/// Toggles one entry and tells its day group, found by matching formatted work date, so the
		/// day's own selection state follows. If no visible group matches, only the overall
		/// selection notification is raised.
		/// </summary>
		private Task SelectHandler(TimeEntryModel arg)
		{
			arg.IsSelected = !arg.IsSelected;
			var workDate = WorkDateGroups.FirstOrDefault(x => x.Collection.WorkDateFormatted == arg.WorkDateFormatted);
			if (workDate != null)
			{
				workDate.Collection.SelectedTimeCardEvent(arg.IsSelected);
			}

			NotifyTimeCardsSelected();

			return Task.CompletedTask;
		}

		/// <summary>
		/// Lazy: only entries that are both selected and visible under the current filter count,
		/// re-evaluated each time the result is enumerated.
		/// </summary>
		public override IEnumerable<TimeEntryModel> GetTimeCardsSelected()
		{
			var list = WorkDateGroups.SelectMany(x => ((IEnumerable<TimeEntryModel>)x.Collection).Where(y => y.IsSelected && MeetsFilterCriteria(y)));
			return list;
		}

		/// <summary>
		/// Leaving selection mode also clears every selection through SetSelectionMode.
		/// </summary>
		public override Task BackToNormalStateAfterOperatingWithSelectedTimeCards()
		{
			return SetSelectionMode(false);
		}
		#endregion
		public bool TimeScoreEnabled
		{
			get { return _timeScoreEnabled; }
			set { SetValue(ref _timeScoreEnabled, value); }
		}

		public TimecardDefaultValueProviderCollection DefaultValueProviders { get; set; }

		public bool CanLoadEarlierTimecards
		{
			get { return _canLoadEarlierTimercards; }
			set { SetValue(ref _canLoadEarlierTimercards, value); }
		}

		public DateTime PeriodStart { get; set; }

		public DateTime PeriodEnd { get; set; }

		/// <summary>
		/// The change type and info are ignored; any collection change re-raises WorkDateGroups,
		/// subject to the enabled flag.
		/// </summary>
		public void CollectionChanged(TimecardCollection theCollection, TimecardCollection.CollectionChangeType changeType, Dictionary<string, object> changeInfo)
		{
			NotifyTimeEntriesChanged();
		}

		/// <summary>
		/// Only changes that can alter which entries are visible or how they group cause a refresh:
		/// a matter change while a matter filter is set, a status change while the status filter
		/// lacks "ALL", or an id change. Other edits don't re-raise WorkDateGroups.
		/// </summary>
		void TimeEntryChanged(TimeEntryModel theEntry, TimecardCollection.TimeEntryChangeType changeType)
		{
			if ((changeType == TimecardCollection.TimeEntryChangeType.MatterId && _filterTimeCardsService.FilterMatters.Any()) ||
				(changeType == TimecardCollection.TimeEntryChangeType.Status && !_filterTimeCardsService.FilterTimeCardStatuses.Contains("ALL")) ||
				changeType == TimecardCollection.TimeEntryChangeType.TimeEntryId)
			{
				NotifyTimeEntriesChanged();
			}
		}

		/// <summary>
		/// Raising WorkDateGroups makes the view re-read the lazily built groups. It does nothing
		/// while a load has the flag turned off, so a load ends with a single notification.
		/// </summary>
		public void NotifyTimeEntriesChanged()
		{
			if (!NotifyTimeEntriesChangedEnabled) return;

			OnPropertyChanged("WorkDateGroups");
		}

		bool NotifyTimeEntriesChangedEnabled { get; set; }

		/// <summary>
		/// Wraps the manager's enumerator with MeetsFilterCriteria; nothing is cached, so each
		/// enumeration sees the current filter.
		/// </summary>
		public IEnumerable<TimeEntryModel> TimeEntries
		{
			get
			{
				var theReturn = _timeCardManager.TimeEntries.GetTimeEntriesEnumerator(new TimecardCollection.TimecardFilter(MeetsFilterCriteria));
				while (theReturn.MoveNext())
					yield return theReturn.Current;

			}
		}

		/// <summary>
		/// Same enumeration with a filter that accepts every entry, used to reach hidden entries
		/// when changing selection mode.
		/// </summary>
		public IEnumerable<TimeEntryModel> TimeEntriesNoFiltered
		{
			get
			{
				var theReturn = _timeCardManager.TimeEntries.GetTimeEntriesEnumerator(entry => true);
				while (theReturn.MoveNext())
					yield return theReturn.Current;
			}
		}

		/// <summary>
		/// Yields only days with at least one visible entry, in the order the manager's enumerator
		/// gives them, plus one footer. The footer goes just before the first yielded day dated
		/// before PeriodStart (flag true). If no such day exists, it goes after the last yielded
		/// day (flag false). With PeriodStart on the 10th and days 12, 11 and 8, the output is 12,
		/// 11, a footer dated the 8th, then 8. No visible days means no footer.
		/// </summary>
		public IEnumerable<FilteredWorkDateCollection> WorkDateGroups
		{
			get
			{
				WorkDateCollection footer = null;

				var theIterator = _timeCardManager.TimeEntries
					.GetWorkDateCollectionsEnumerator(new TimecardCollection.TimecardFilter(MeetsFilterCriteria));
				// Holds the date of the last yielded day. MinValue means no day was yielded, which
				// suppresses the trailing footer.
				var theActualDateOfTheCollection = DateTime.MinValue;
				while (theIterator.MoveNext())
				{
					// Probes a fresh filtered enumerator; if it has no first element, every entry
					// of this day is hidden and the day is skipped.
					if (!theIterator.Current.GetFilteredEnumerator(new TimecardCollection.TimecardFilter(MeetsFilterCriteria)).MoveNext()) continue;

					var theCurrent = theIterator.Current;
					theActualDateOfTheCollection = theCurrent.WorkDate;
					if (footer == null && theCurrent.WorkDate < PeriodStart)
					{
						var theDate = theCurrent.WorkDate;
						// The footer's sort key is computed from its date plus one hour, and its
						// filter accepts every entry.
						footer = new WorkDateCollection(WorkDateCollection.CalculateWorkDateCollectionSortKey(theDate.AddHours(1.0)), theDate);
						yield return new WorkDateCollectionFooter(footer, new TimecardCollection.TimecardFilter(AllwaysVisible), true);
					}
					yield return new FilteredWorkDateCollection(theCurrent, new TimecardCollection.TimecardFilter(MeetsFilterCriteria));
				}

				if (footer == null && theActualDateOfTheCollection != DateTime.MinValue)
				{
					footer = new WorkDateCollection(WorkDateCollection.CalculateWorkDateCollectionSortKey(theActualDateOfTheCollection.AddHours(1.0)),
						theActualDateOfTheCollection);
					yield return new WorkDateCollectionFooter(footer, new TimecardCollection.TimecardFilter(AllwaysVisible), false);
				}
			}
		}

		/// <summary>
		/// Includes every non-empty day regardless of the filter, with no footer, but still wraps
		/// each day with MeetsFilterCriteria.
		/// </summary>
		public IEnumerable<FilteredWorkDateCollection> WorkDateGroupsNoFiltered
		{
			get
			{
				var theIterator = _timeCardManager.TimeEntries.GetWorkDateCollectionsEnumerator(timeEntry => true);
				while (theIterator.MoveNext())
				{
					if (!theIterator.Current.GetFilteredEnumerator(timeEntry => true).MoveNext()) continue;

					yield return new FilteredWorkDateCollection(theIterator.Current, new TimecardCollection.TimecardFilter(MeetsFilterCriteria));
				}
			}
		}

		/// <summary>
		/// Flat list in which each day header is followed by its visible entries. Unlike
		/// WorkDateGroups, a day header is yielded even when none of its entries pass the filter.
		/// The load-more item is appended only once earlier loading is enabled and the footer is in
		/// use.
		/// </summary>
		public IEnumerable<object> TimeEntriesAndHeadersFlat
		{
			get
			{
				var theIterator = _timeCardManager.TimeEntries.GetWorkDateCollectionsEnumerator(new TimecardCollection.TimecardFilter(MeetsFilterCriteria));
				while (theIterator.MoveNext())
				{
					yield return theIterator.Current;
					var dayEntries = theIterator.Current.GetFilteredEnumerator(new TimecardCollection.TimecardFilter(MeetsFilterCriteria));
					while (dayEntries.MoveNext())
						yield return dayEntries.Current;
				}

				if (CanLoadEarlierTimecards && UseTimecardListFooter)
					yield return new LoadMoreTimecardsItem(LoadMoreLabel, LoadMoreTimecardsCommand);
			}
		}

		public LoadMoreTimecardsItem TimecardListFooter { get; private set; }

		public bool UseTimecardListFooter { get; set; }

		/// <summary>
		/// When set, it replaces the filter service's criteria entirely rather than combining with
		/// them.
		/// </summary>
		public TimecardCollection.TimecardFilter AdditionalFilterCriteria { get; set; }

		public bool MeetsFilterCriteria(TimeEntryModel theEntry)
		{
			if (AdditionalFilterCriteria != null)
				return AdditionalFilterCriteria(theEntry);

			if (!_filterTimeCardsService.MeetsFilterCriteria(theEntry)) return false;

			return true;
		}

		/// <summary>
		/// Accept-all predicate, used as the footer's filter.
		/// </summary>
		public bool AllwaysVisible(TimeEntryModel theEntry)
		{
			return true;
		}

		/// <summary>
		/// Set at the end of OnViewLoaded to whether the loaded period has no entries for its date
		/// range.
		/// </summary>
		public bool NoCurrentEntries
		{
			get { return _noCurrentEntries; }
			set { SetValue(ref _noCurrentEntries, value); }
		}

		protected override async Task OnViewLoaded()
		{
			await base.OnViewLoaded();

			_watchCommunicationService.SendInfo("WATCH_NEEDS_INFO", "WATCH_NEEDS_INFO");

			TimeScoreEnabled = _property.AllowTimeScoreInformation();

			// The period is loaded only the first time. Change notifications are paused during the
			// load, so events from the loading collection don't each re-raise WorkDateGroups.
			if (!_timeCardManager.IsPeriodLoaded(PeriodStart, PeriodEnd))
			{
				RequestBusyIndicator(true, "Loading Time Entries");
				NotifyTimeEntriesChangedEnabled = false;
				var response = await _timeCardManager.LoadPeriod(PeriodStart, PeriodEnd);
				UseTimecardListFooter = true;
				NotifyTimeEntriesChangedEnabled = true;
				ApplicationModel.Model.LastTimecardRefreshTimeUTC = DateTime.UtcNow;
				RequestBusyIndicator(false);
				// The error popup's callback restarts the app for NO_USER_MAP. The same check just
				// below then returns early, skipping the event hooks, subscriptions and startup
				// tasks that follow.
				await ModalFactory.PopupIfError(response, ViewManager, async () =>
				{
					if (!string.IsNullOrWhiteSpace(response.ErrorCode) &&
						response.ErrorCode == "NO_USER_MAP")
					{
						await Navigation.RestartApp(true);
						return;
					}
				});
				if (!string.IsNullOrWhiteSpace(response.ErrorCode) &&
					response.ErrorCode == "NO_USER_MAP")
				{
					return;
				}
				// Daily stats are refreshed only when online, without awaiting them.
				if (!Offline)
				{
#pragma warning disable CS4014
					ApplicationModel.Model.TheTimescoreRefreshHelper.RefreshDailyStats().FireAndForgetWithErrors();
#pragma warning restore CS4014
				}

				// Enabled even when the load response carried an error other than NO_USER_MAP.
				CanLoadEarlierTimecards = true;
			}

			NotifyTimeEntriesChanged();

			// Hooked here rather than in the constructor. Dispose removes both handlers.
			_timeCardManager.TimeEntries.CollectionChanged += CollectionChanged;
			_timeCardManager.TimeEntries.TimeEntryChanged += TimeEntryChanged;

			// A raised notification is stored and then re-published through CurrentNotification.
			_messengerService.Subscribe<ApplicationNotification>(this as object, "NotificationRaised", notification =>
			{
				_currentNotification = notification;
				NotifyCurrentNotificationChanged();
			});

			SettingsApp.Current().AppLoadingTime.Stop();

			RequestBusyIndicator(false);

			TrackCustomEvents.ApplicationLoaded(EventTracker, true, _subscriptionService.CurrentSubscriptionInfo).FireAndForgetSilent();

			SettingsApp.Current().RefreshLastUsedDate().FireAndForgetWithErrors();
			// The message manager setup, the NoCurrentEntries update and the notification prompt
			// run only after the tip call completes.
			var theTip = new TrainingMessageHelper("iTK.CustomMessages.WelcomeAfterFirstRun");
			if (theTip.ShouldShowTrainingMessage())
			{
				await theTip.ShowTip(ViewManager);
			}

			_messageManager.InitializeMessageManager().FireAndForgetWithErrors();
			NoCurrentEntries = !_timeCardManager.TimeEntries.AreEntriesForThisDate(PeriodStart, PeriodEnd);

			await CheckForNotifications();
		}

		async Task CheckForNotifications()
		{
			// The permission prompt is shown only on first launch and only when notifications are
			// not already enabled.
			if (!_remoteNotifications.AreNotificationsEnabled() && _versionService.IsFirstLaunch())
			{
				await _remoteNotifications.RequestActivation("Get Notified", "Enable notifications to get timekeeping alerts and reminders?", "Sure", "Not Now");
			}
		}

		void TheErrorServicePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "TopError")
				NotifyCurrentNotificationChanged();
		}

		/// <summary>
		/// Any actual change, in either direction, also leaves selection mode and clears
		/// selections. Setting the same value does nothing.
		/// </summary>
		public bool IsPullingToRefresh
		{
			get { return isPullingToRefresh; }
			set
			{
				if (isPullingToRefresh == value) return;
				isPullingToRefresh = value;
				SetSelectionMode(false);
				OnPropertyChanged("IsPullingToRefresh");
			}
		}

		/// <summary>
		/// Pending local items are synced before the period is reloaded. The refresh flag is raised
		/// for the whole sequence.
		/// </summary>
		public async Task RefreshDataHandler()
		{
			IsPullingToRefresh = true;
			await _syncManager.SyncPendingItems();
			await RefreshTimeEntries();
			IsPullingToRefresh = false;
		}

		/// <summary>
		/// Returns at once when offline. The period bounds are copied before the await, and the
		/// load is called with true as its third argument. The elapsed time goes to telemetry, and
		/// any error popup appears after the busy indicator is removed.
		/// </summary>
		async Task RefreshTimeEntries(bool needsWaitIndicator = true)
		{
			if (Offline) return;
			var refreshTime = System.Diagnostics.Stopwatch.StartNew();
			if (needsWaitIndicator)
				RequestBusyIndicator(true, "Loading Time Entries");
			var theTime = PeriodStart;
			var thePeriodEnd = PeriodEnd;
			NotifyTimeEntriesChangedEnabled = false;
			var response = await _timeCardManager.LoadPeriod(theTime, thePeriodEnd, true);
			NotifyTimeEntriesChangedEnabled = true;
			NotifyTimeEntriesChanged();
			ApplicationModel.Model.LastTimecardRefreshTimeUTC = DateTime.UtcNow;
			refreshTime.Stop();
			TrackCustomEvents.MyTimeRefreshed(EventTracker, refreshTime.ElapsedMilliseconds);
			await SettingsApp.Current().RefreshLastUsedDate();
			if (needsWaitIndicator)
			{
				RequestBusyIndicator(false);
			}
			await ModalFactory.PopupIfError(response, ViewManager);
		}

		/// <summary>
		/// A stored notification is returned unless it is missing or an EmptyNotificationTemplate.
		/// In those cases a default "MTD" confirmation notification, whose action opens the
		/// calendar, is created and stored, so later reads return that same default until a
		/// NotificationRaised message replaces it.
		/// </summary>
		public ApplicationNotification CurrentNotification
		{
			get
			{
				if (_currentNotification != null && _currentNotification.GetType() != typeof(EmptyNotificationTemplate))
					return _currentNotification;

				_currentNotification = new ApplicationNotification("MTD",
					ApplicationNotification.ApplicationNotificationLevel.Confirmation);

				_currentNotification.Label = "";
				_currentNotification.IsRaised = true;

				_currentNotification.ActionCommand = ShowMonthlyBreakdownCommand;
				_currentNotification.CommandLabel = "Calendar";
				return _currentNotification;
			}
		}

		void NotifyCurrentNotificationChanged()
		{
			OnPropertyChanged("CurrentNotification");
		}

		/// <summary>
		/// The "7" matches the number of days LoadMoreTimecardsHandler requests.
		/// </summary>
		public string LoadMoreLabel
		{
			get
			{
				return CanLoadEarlierTimecards ? "Load 7 more days" : "";
			}
		}

		/// <summary>
		/// Does nothing until earlier loading is enabled. It asks the manager for 7 earlier days,
		/// then moves PeriodStart back by 7 days, for example from the 10th to the 3rd, which also
		/// moves the WorkDateGroups footer. The shift happens before the response is checked for
		/// errors.
		/// </summary>
		public async Task LoadMoreTimecardsHandler()
		{
			if (!CanLoadEarlierTimecards) return;

			var refreshTime = new System.Diagnostics.Stopwatch();
			refreshTime.Start();
			RequestBusyIndicator(true, "Loading");
			NotifyTimeEntriesChangedEnabled = false;
			var response = await _timeCardManager.LoadEarlierDays(7);
			PeriodStart = PeriodStart.AddDays(-7);
			refreshTime.Stop();
			NotifyTimeEntriesChangedEnabled = true;
			NotifyTimeEntriesChanged();
			RequestBusyIndicator(false);
			await ModalFactory.PopupIfError(response, ViewManager);
			TrackCustomEvents.MoreTimeLoaded(EventTracker, refreshTime.ElapsedMilliseconds);
		}

		public Task ShowMonthlyBreakdownHandler()
		{
			return ViewManager.ShowCalendarView(_subscriptionService);
		}

		/// <summary>
		/// The filter screen receives NotifyFilterChanged as its callback, so closing it re-filters
		/// the collection and refreshes the selection state.
		/// </summary>
		public Task FilterTimeCardsHandler()
		{
			return ViewManager.PushView(new FilterTimecardsViewModel(NotifyFilterChanged));
		}

		protected virtual void NotifyFilterChanged()
		{
			_timeCardManager.TimeEntries.NotifyFilteringChanged();
			NotifyTimeCardsSelected();
		}

		public async Task AddTimecardHandler()
		{
			await ViewManager.PushViewAddNewTimeEntry(null, "MyTime", true);
		}

		/// <summary>
		/// In selection mode a tap toggles selection the same way SelectHandler does, instead of
		/// opening the editor. Drafts are flagged to stay drafts before the editor opens.
		/// </summary>
		public async Task EditTimecardHandler(TimeEntryModel theTimecard)
		{
			if (SelectionMode)
			{
				theTimecard.IsSelected = !theTimecard.IsSelected;
				var workDate = WorkDateGroups.FirstOrDefault(x => x.Collection.WorkDateFormatted == theTimecard.WorkDateFormatted);
				if (workDate != null)
				{
					workDate.Collection.SelectedTimeCardEvent(theTimecard.IsSelected);
				}
				NotifyTimeCardsSelected();
				return;
			}

			if (theTimecard.Status == "Draft")
				theTimecard.ToBeSavedAsDraft = true;

			await ViewManager.PushView(new EditTimeViewModel(theTimecard, true));
		}

		/// <summary>
		/// Null and non-deletable entries are ignored. Otherwise deletion waits for the user to
		/// confirm, then runs ConfirmedDeleteHandler.
		/// </summary>
		public async Task DeleteHandler(TimeEntryModel theEntry)
		{
			if (theEntry != null)
			{
				if (!theEntry.CanBeDeleted()) return;
			
					await ViewManager.OpenModalView(ModalFactory
						.YesNo("Confirm", "Are you sure you want to delete the time entry?", async () =>
						{
							await ConfirmedDeleteHandler(theEntry);
						}));
				
			}
		}

		/// <summary>
		/// After the yield, the submission is started but not awaited, so the busy indicator is
		/// shown and hidden before the submission finishes.
		/// </summary>
		public async Task SubmitSingleTimecardHandler(TimeEntryModel theEntry)
		{
			await Task.Yield();
			if (theEntry != null)
			{
				RequestBusyIndicator(true, "Submitting");
				var theTimecardController = new TimecardController();
				theTimecardController.SubmitIncompleteTimeEntry(theEntry).FireAndForgetWithErrors();
				RequestBusyIndicator(false);
			}

		}

		/// <summary>
		/// Deletability is checked again, since this can also be invoked directly as a command.
		/// Templates are additionally deleted through a TimecardController. WorkDateGroups is
		/// raised directly, bypassing the enabled flag.
		/// </summary>
		public async Task ConfirmedDeleteHandler(TimeEntryModel theEntry)
		{
			await Task.Yield();
			if (!theEntry.CanBeDeleted()) return;
			RequestBusyIndicator(true, "Deleting");
			await ModalFactory.PopupIfError(await _deleteEntryService.Delete(theEntry), ViewManager);
			if (theEntry.IsTemplate)
			{
				await new TimecardController().DeleteTimeEntryAsync(theEntry);
			}
			OnPropertyChanged(nameof(WorkDateGroups));
			RequestBusyIndicator(false);
		}

		/// <summary>
		/// The copy follows the default-to-draft setting and opens in the editor with false, where
		/// editing an existing entry passes true.
		/// </summary>
		public async Task DuplicateHandler(TimeEntryModel theEntry)
		{
			if (theEntry != null)
			{
				var theCopy = theEntry.DuplicateEntry(_property.DefaultNewEntriesToDraft(), "MyTimeItemDuplicated");
				await ViewManager.PushView(new EditTimeViewModel(theCopy, false));
			}
		}

		/// <summary>
		/// Past timers are ignored. ExecuteOffline receives a local action, which updates the timer
		/// and queues the entry in the sync manager under its id, and a service call; which of them
		/// runs is decided by ExecuteOffline.
		/// </summary>
		public Task StartTimerHandler(TimeEntryModel theEntry)
		{
			if (theEntry.IsPastTimer) return Task.CompletedTask;

			return ExecuteOffline(async () =>
			{
				_timerController.StartTimerInLocal(theEntry);
				await _syncManager.Insert(theEntry.TimeEntryId, theEntry);
			}, () => _timeEntriesService.StartTimer(theEntry));
		}

		public Task StopTimerHandler(TimeEntryModel theEntry)
		{
			return ExecuteOffline(async () =>
			{
				_timerController.StopTimerLocally(theEntry);
				await _syncManager.Insert(theEntry.TimeEntryId, theEntry);
			}, () => _timeEntriesService.StopTimer(theEntry));
		}

		public AsyncCommand QuickTimerCommand { get; private set; }

		/// <summary>
		/// All commands stay blocked while the quick timer is created and for 500 ms afterwards.
		/// </summary>
		private async Task QuickTimerHandler()
		{
			BlockAllCommands = true;
			await _timeEntriesService.CreateQuickTimer();
			await Task.Delay(500);
			BlockAllCommands = false;
		}

		public bool AllowQuickTimerToUse
		{
			get => _allowQuickTimerToUse; 
			set { SetValue(ref _allowQuickTimerToUse, value); }
		}

		/// <summary>
		/// The link is cleared before it is executed, so a later call doesn't process the same link
		/// again.
		/// </summary>
		protected override async Task ProcessQuickLink()
		{
			if (SettingsApp.Current().Link == null) return;
			this.Log().Debug("Processing quick link from MyTimePage");
			var theLink = SettingsApp.Current().Link;
			SettingsApp.Current().Link = null;
			await _deepLinkingManager.Execute(theLink);
		}

		void InvalidLinkReceived(MessageInvalidLink obj)
		{
			this.Log().Debug("Invalid quick link: " + obj.Reason);
			// The modal is opened without awaiting, since this is a synchronous message handler.
			ViewManager.OpenModalView(ModalFactory.Ok("Quick link attempt failed", obj.Reason));
		}

		/// <summary>
		/// Only an entry visible under the current filter can be found and updated; for hidden
		/// entries the message is ignored. The found entry takes the sender's data and its issues,
		/// tagged OCG, and then the groups are re-raised.
		/// </summary>
		void UpdateEntry(TimeEntryModel sender)
		{
			if (sender == null) return;
			var theEntry = WorkDateGroups.SelectMany(x => (IEnumerable<TimeEntryModel>)x.Collection).FirstOrDefault(x => x.TimeEntryId.Equals(sender.TimeEntryId));
			if (theEntry == null) return;
			var theNewEntry = TimeEntryModel.ToEntry(sender);
			theEntry.RefreshEntryWithNewDataAndNotify(theNewEntry);
			theEntry.AddTimeCardIssuesRangeAndNotify(sender.TimeCardIssues, IssueType.OCG);
			NotifyTimeEntriesChanged();
		}

		TimeEntryModel UpdateFromTimer(TimeEntryModel sender)
		{
			if (sender == null) return null;
			var theEntry = WorkDateGroups.SelectMany(x => (IEnumerable<TimeEntryModel>)x.Collection).FirstOrDefault(x => x.TimeEntryId.Equals(sender.TimeEntryId));
			if (theEntry == null) return theEntry;
			var theNewEntry = TimeEntryModel.ToEntry(sender);
			theEntry.RefreshEntryWithNewDataAndNotify(theNewEntry);

			NotifyTimeEntriesChanged();
			return theEntry;
		}

		/// <summary>
		/// Removes both collection handlers and all four messenger subscriptions before the base
		/// cleanup.
		/// </summary>
		public override void Dispose()
		{
			_timeCardManager.TimeEntries.CollectionChanged -= CollectionChanged;
			_timeCardManager.TimeEntries.TimeEntryChanged -= TimeEntryChanged;

			_messengerService.Unsubscribe<ApplicationNotification>(this, "NotificationRaised");
			_messengerService.Unsubscribe<MessageInvalidLink>(this, "QuickLinkInvalid");
			_messengerService.Unsubscribe<TimeEntryModel>(this, "REFRESH_ENTRIES");
			_messengerService.Unsubscribe<TimeEntryModel>(this, "RefreshTimer");

			base.Dispose();
		}
	}
}
