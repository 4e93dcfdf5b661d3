/*
 * Provides small UI support types: names for the status ball icons, a static holder of placeholder
 * binding objects, a footer variant of a filtered work-date collection, and the observable Timer
 * item behind timer lists. Timer raises change notices through ObservableObject.SetValue. Its drag
 * and end-mode flags also raise a notice for the computed ActiveState, so bindings to that value
 * refresh. The DummyDatabinding fields stay null until InitializeDummyDatabinding has run.
 */
using System;
using Microcharts;
using SkiaSharp;
using iTK_UniversalCore.ViewModels;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore
{
    public class BallIconNames
    {
		//How the icons are named in the project
        public const string PendingOperation = "Yellow";
        public const string Draft = "Blue";
        public const string Error = "Red";
        public const string Final = "Gray";

    }

    public class DummyDatabinding
    {
        /// <summary>
        /// These static fields are shared by every reader of the class and are null until
        /// InitializeDummyDatabinding assigns them.
        /// </summary>
        public static SubscriptionUserProfile theUserAndSubscriptionInfo;
		public static MatterConstraints theMatterConstraints;
		public static Matter theMatter;
		public static Matter theUnknownMatter;
		public static TrainingMessageModel theTrainingMessage;
		public static UserSummary theUserSummary;

		public static void InitializeDummyDatabinding()
        {
            theUserAndSubscriptionInfo = new SubscriptionUserProfile();
            theUserAndSubscriptionInfo.Subscription = new SubscriptionInformation();
            theUserAndSubscriptionInfo.User = new UserProfile();
            theMatterConstraints = new MatterConstraints();
            theMatterConstraints.AllowAdditionalTimeEntries = true;
            theMatter = new Matter();
			// Its four label and name fields are set to empty strings rather than left at their
			// defaults.
			theUnknownMatter = new Matter()
			{
				MatterLabel = "",
				MatterName = "",
				ClientLabel = "",
				ClientName = ""
			};
            theTrainingMessage = new TrainingMessageModel();
			theUserSummary = new UserSummary();


        }
    }

    public class WorkDateCollectionFooter : FilteredWorkDateCollection
    {
		/// <summary>
		/// DisplayMessage is fixed at construction and has no setter.
		/// </summary>
		public WorkDateCollectionFooter(WorkDateCollection sourceCollection, TimecardCollection.TimecardFilter filterCriteriaToMeet, bool displayMessage = false) : 
			base(sourceCollection, filterCriteriaToMeet)
		{
			DisplayMessage = displayMessage;
		}

		public bool DisplayMessage { get; }

		/// <summary>
		/// Wraps a new WorkDateCollection built from 0, DateTime.MinValue and null, with no filter
		/// criteria and DisplayMessage false.
		/// </summary>
		public static WorkDateCollectionFooter EmptyFooter()
		{
			return new WorkDateCollectionFooter(new WorkDateCollection(0, DateTime.MinValue, null), null, false);
        }
    }



    public class AddEmptyTimer : Timer
    {
        public AddEmptyTimer()
        {
            // All five TimeEntryModel constructor arguments are null here.
            TimeEntry = new TimeEntryModel(null,null, null,null,null);

        }
    }

	public class Timer : ObservableObject
	{
		bool _elementSelected;
		bool _dragOnDropState;
		bool _endTimersState;
		bool _selectTimer;

		TimeEntryModel _timeEntry;

		public bool ElementSelected
		{
			get { return _elementSelected; }
			set { SetValue(ref _elementSelected, value, nameof(ElementSelected)); }
		}

		public bool DragOnDropState
		{
			get { return _dragOnDropState; }
			// The property name passed is null, and the callback raises a change for ActiveState,
			// which is computed from this flag and EndTimersState.
			set { SetValue(ref _dragOnDropState, value, null, () => OnPropertyChanged(nameof(ActiveState))); }
		}

		public bool EndTimersState
		{
			get { return _endTimersState; }
			set { SetValue(ref _endTimersState, value, null, () => OnPropertyChanged(nameof(ActiveState))); }
		}

		/// <summary>
		/// True while either drag-and-drop or end-timers mode is on; it has no backing field and is
		/// refreshed only through the two setters above.
		/// </summary>
		public bool ActiveState { get { return DragOnDropState || EndTimersState; } }

		public bool SelectTimer
		{
			get { return _selectTimer; }
			set { SetValue(ref _selectTimer, value, nameof(SelectTimer)); }
		}

		public TimeEntryModel TimeEntry
		{
			get { return _timeEntry; }
			set { SetValue(ref _timeEntry, value, nameof(TimeEntry)); }
		}

		/// <summary>
		/// The timer's category among the user's timer categories; null when it has none.
		/// </summary>
		public TimerCategory Category => TimeEntry?.CategoryId == null ? null
			: iTimeKeep.Client.Factory.Resolve<iTimeKeep.Client.Services.CategoryColorCode.ICategoryColorCodeService>()?.Categories?.Find(c => c.CategoryId == TimeEntry.CategoryId);

		public Timer()
		{
		}

		public Timer(TimeEntryModel t)
		{
			// Assigns the field directly, bypassing SetValue, so no change notice is raised during
			// construction.
			_timeEntry = t;

		}
	}




}
