/*
 * Holds one editable time entry as a bindable view model: matter, work date, hours, description,
 * ten selection codes, five free texts, status, save-error details and a timer, with each setter
 * raising change notifications for itself and for the derived properties that read it.
 * NewFromEntry and CopyValuesFromEntry fill it from a contract TimeEntry, ToEntry turns it back,
 * and the two Clone overloads round-trip through both, so a field added to one path usually needs
 * adding to the others. Matter-dependent values such as constraints, selection lists and labels
 * are not stored; they are looked up from the matter service by MatterId on every read. The timer
 * keeps banked milliseconds plus an optional UTC start time; RunTimer seeds it from WorkHours,
 * starts a one-second tick and registers the entry as the card manager's current timer.
 * LatestCommittedChanges keeps a copy of the last server data so local edits can be detected and
 * reverted.
 */
using iTK_UniversalCore.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using iTK_UniversalCore.Controllers;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;
using iTimeKeep.Client.ViewModels.Extensions;
using iTimeKeep.Core;
using Newtonsoft.Json;
using Splat;
using iTimeKeep.Client.Services;

namespace iTK_UniversalCore
{
	/// <summary>
	/// Implementing IEnableLogger gives access to Splat's this.Log(), which the formatted timer
	/// text uses to write each result at debug level.
	/// </summary>
	public class TimeEntryModel : TimeKeepViewModelSimplified, IEnableLogger
	{
		#region From TimeEntry+public+cs.txt
		/// <summary>
		/// Each service parameter falls back to Factory.Resolve when left null, so tests can pass
		/// their own implementations while NewFromEntry, which uses the parameterless form through
		/// an object initializer, gets the resolved ones.
		/// </summary>
		public TimeEntryModel(ITimeCardManager timeCardManager = null, IMessengerService messengerService = null, IMatterService matterService = null, IPropertyService property = null, ISystemTimer systemTimer = null)
		{
			_timeCardManager = timeCardManager ?? Factory.Resolve<ITimeCardManager>();
			_messengerService = messengerService ?? Factory.Resolve<IMessengerService>();
			_matterService = matterService ?? Factory.Resolve<IMatterService>();
			_property = property ?? Factory.Resolve<IPropertyService>();
			_systemTimer = systemTimer ?? Factory.Resolve<ISystemTimer>();

			// The ?. skips the subscription entirely when no messenger was resolved. On a
			// ThemeColorChanged message only entries whose Status is Saved or SavePending re-raise
			// Status, so anything bound to Status for those two states re-reads it; other statuses
			// raise nothing.
			_messengerService?.Subscribe<ThemeColorChangeMessage>(
				this,
				"ThemeColorChanged",
				message =>
				{
					if ((Status == "Saved" || Status == "SavePending"))
					{
						this.OnPropertyChanged("Status");
					}
				});
		}

		/// <summary>
		/// Services captured once in the constructor; being readonly, they are never swapped later,
		/// so every lookup below goes to the same instances.
		/// </summary>
		readonly IPropertyService _property;
		readonly IMatterService _matterService;
		readonly IMessengerService _messengerService;
		readonly ITimeCardManager _timeCardManager;
		readonly ISystemTimer _systemTimer;

		/// <summary>
		/// Plain auto property with no change notification. While it is true,
		/// CanResumeTimerInTimeView, CanPauseTimerInTimeView and the two IsCurrentTimerAnd...
		/// properties report false, but setting it does not refresh those bindings on its own.
		/// </summary>
		public bool DisableTimer { get; set; }

		bool _selectionMode = false;
		public bool SelectionMode
		{
			get { return _selectionMode; }
			set
			{
				SetValue(ref _selectionMode, value);
			}
		}

		bool _isSelected = false;
		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				SetValue(ref _isSelected, value);
			}
		}

		/// <summary>
		/// True only for a running timer with no matter, no description and today's work date; a
		/// blank timer dated yesterday is not quick. NotifyTimerFieldsChanged raises it, but the
		/// MatterId, WorkDescription and WorkDateAsDate setters do not.
		/// </summary>
		public bool IsQuickTimer
		{
			get
			{
				return String.IsNullOrEmpty(MatterId)
					&& String.IsNullOrEmpty(WorkDescription)
					&& WorkDateAsDate == DateTime.Today
					&& IsTimerRunning;
			}
		}

		#region Matter
		/// <summary>
		/// Null is stored as empty, so the model side of later string comparisons never holds null.
		/// A change re-raises TheMatter and TheMatterConstraints because both are looked up by this
		/// id; the selection lists and labels that also depend on the matter are raised by
		/// NotifyMatterConstraintsChanged, not here.
		/// </summary>
		private string _matterId = String.Empty;
		public string MatterId
		{
			get { return _matterId; }
			set
			{
				if (value == null)
					value = String.Empty;
				if (value != _matterId)
				{
					_matterId = value;
					OnPropertyChanged("MatterId");
					OnPropertyChanged("TheMatter");
					OnPropertyChanged("TheMatterConstraints");
				}
			}
		}

		/// <summary>
		/// A null assignment is ignored and the previous list is kept, so the field starts non-null
		/// and this setter never makes it null. HasAlerts, HasProblems and AlertText are re-raised
		/// because each reads this list.
		/// </summary>
		private List<TimeCardIssue> _timeCardIssues = new List<TimeCardIssue>();
		public List<TimeCardIssue> TimeCardIssues
		{
			get { return _timeCardIssues; }
			set
			{
				if (value == null)
					return;
				_timeCardIssues = value;
				OnPropertyChanged("TimeCardIssues");
				OnPropertyChanged("HasAlerts");
				OnPropertyChanged("HasProblems");
				OnPropertyChanged("AlertText");
			}
		}
		#endregion

		#region Free text strings
		/// <summary>
		/// The five free-text setters go straight to the base SetValue and do no null normalisation
		/// of their own, unlike the id and description setters.
		/// </summary>
		string _FreeText0;
		public string FreeText0
		{
			get { return _FreeText0; }
			set
			{
				SetValue(ref _FreeText0, value);
			}
		}
		string _freeText1;
		public string FreeText1
		{
			get { return _freeText1; }
			set
			{
				SetValue(ref _freeText1, value);
			}
		}
		string _freeText2;
		public string FreeText2
		{
			get { return _freeText2; }
			set
			{
				SetValue(ref _freeText2, value);
			}
		}
		string _FreeText3;
		public string FreeText3
		{
			get { return _FreeText3; }
			set
			{
				SetValue(ref _FreeText3, value);
			}
		}
		string _FreeText4;
		public string FreeText4
		{
			get { return _FreeText4; }
			set
			{
				SetValue(ref _FreeText4, value);
			}
		}
		#endregion

		#region Category

		int? _categoryId;
		public int? CategoryId
		{
			get { return _categoryId; }
			set
			{
				SetValue(ref _categoryId, value);
			}
		}
		#endregion

		#region Utils

		/// <summary>
		/// Each field is set to empty and then back to its saved copy, so its setter runs twice and
		/// the stored value ends as it began; a field holding anything other than empty passes
		/// through a real change on both assignments.
		/// </summary>
		public void CommunicateFreeTextsChanged()
		{
			var tmpFreeText0 = FreeText0;
			FreeText0 = String.Empty;
			FreeText0 = tmpFreeText0;

			var tmpFreeText1 = FreeText1;
			FreeText1 = String.Empty;
			FreeText1 = tmpFreeText1;

			var tmpFreeText2 = FreeText2;
			FreeText2 = String.Empty;
			FreeText2 = tmpFreeText2;

			var tmpFreeText3 = FreeText3;
			FreeText3 = String.Empty;
			FreeText3 = tmpFreeText3;

			var tmpFreeText4 = FreeText4;
			FreeText4 = String.Empty;
			FreeText4 = tmpFreeText4;
		}
		#endregion

		#region Queries
		/// <summary>
		/// A blank or whitespace id returns DummyDatabinding.theMatter and an id missing from the
		/// service's Matters dictionary returns DummyDatabinding.theUnknownMatter, so callers such
		/// as IsSubmittable and ValidateBeforeSave call IsTemporaryMatter on the result without a
		/// null check. Nothing is cached; each read asks the service again.
		/// </summary>
		public iTimeKeepContracts.v3.Matter TheMatter
		{
			get
			{
				if (String.IsNullOrWhiteSpace(_matterId))
					return DummyDatabinding.theMatter;

				return _matterService
					.Matters
					.GetValueOrDefault(_matterId, DummyDatabinding.theUnknownMatter);
			}
		}

		/// <summary>
		/// Same lookup as TheMatter, except that both the blank-id case and the unknown-id case
		/// fall back to DummyDatabinding.theMatterConstraints. The ten TheSelectionListItems
		/// getters, TimerModeTIP and the mandatory-field checks all dereference this result
		/// directly.
		/// </summary>
		public iTimeKeepContracts.v3.MatterConstraints TheMatterConstraints
		{
			get
			{
				if (String.IsNullOrWhiteSpace(_matterId))
					return DummyDatabinding.theMatterConstraints;

				return _matterService
					.MatterConstraints
					.GetValueOrDefault(_matterId, DummyDatabinding.theMatterConstraints);
			}
			// The assigned value is discarded; assigning only re-raises the notification, and the
			// getter keeps reading from the matter service.
			set
			{
				OnPropertyChanged("TheMatterConstraints");
			}
		}
		#endregion

		#region OwnerUserId

		private int _ownerUserId;
		public int OwnerUserId
		{
			get { return _ownerUserId; }
			set
			{
				if (value != _ownerUserId)
				{
					_ownerUserId = value;
					OnPropertyChanged("OwnerUserId");
				}
			}
		}
		#endregion

		#region SelectionIds

		/// <summary>
		/// All ten selection-id setters share this shape: null becomes empty, an unchanged value
		/// does nothing, and a change re-raises the id and its label. With CodeExpansionEnabled on,
		/// the slot's settings and list go to CheckExpandNarrativeOntoWorkDescription, which may
		/// append the code's description to WorkDescription; the loaders turn expansion off while
		/// copying ids so stored descriptions are not extended again.
		/// </summary>
		private string _selectionId0 = String.Empty;
		public string SelectionId0
		{
			get { return _selectionId0; }
			set
			{
				if (value == null)
					value = "";
				if (value != _selectionId0)
				{
					_selectionId0 = value;
					OnPropertyChanged("SelectionId0");
					OnPropertyChanged("SelectionLabel0");

					// The method repeats this check itself; testing here first also avoids the
					// constraint and selection-list lookups that building its arguments would
					// cost.
					if (CodeExpansionEnabled)
						CheckExpandNarrativeOntoWorkDescription(TheMatterConstraints.Selection0, TheSelectionListItems0, value);
				}
			}
		}

		private string _selectionId1 = String.Empty;
		public string SelectionId1
		{
			get { return _selectionId1; }
			set
			{
				if (value == null)
					value = "";
				if (value != _selectionId1)
				{
					_selectionId1 = value;
					OnPropertyChanged("SelectionId1");
					OnPropertyChanged("SelectionLabel1");

					if (CodeExpansionEnabled)
						CheckExpandNarrativeOntoWorkDescription(TheMatterConstraints.Selection1, TheSelectionListItems1, value);
				}
			}
		}

		private string _selectionId2 = String.Empty;
		public string SelectionId2
		{
			get { return _selectionId2; }
			set
			{
				if (value == null)
					value = "";
				if (value != _selectionId2)
				{
					_selectionId2 = value;
					OnPropertyChanged("SelectionId2");
					OnPropertyChanged("SelectionLabel2");

					if (CodeExpansionEnabled)
						CheckExpandNarrativeOntoWorkDescription(TheMatterConstraints.Selection2, TheSelectionListItems2, value);
				}
			}
		}

		private string _selectionId3 = String.Empty;
		public string SelectionId3
		{
			get { return _selectionId3; }
			set
			{
				if (value == null)
					value = "";
				if (value != _selectionId3)
				{
					_selectionId3 = value;
					OnPropertyChanged("SelectionId3");
					OnPropertyChanged("SelectionLabel3");

					if (CodeExpansionEnabled)
						CheckExpandNarrativeOntoWorkDescription(TheMatterConstraints.Selection3, TheSelectionListItems3, value);
				}
			}
		}

		private string _selectionId4 = String.Empty;
		public string SelectionId4
		{
			get { return _selectionId4; }
			set
			{
				if (value == null)
					value = "";
				if (value != _selectionId4)
				{
					_selectionId4 = value;
					OnPropertyChanged("SelectionId4");
					OnPropertyChanged("SelectionLabel4");

					if (CodeExpansionEnabled)
						CheckExpandNarrativeOntoWorkDescription(TheMatterConstraints.Selection4, TheSelectionListItems4, value);
				}
			}
		}

		private string _selectionId5 = String.Empty;
		public string SelectionId5
		{
			get { return _selectionId5; }
			set
			{
				if (value == null)
					value = "";
				if (value != _selectionId5)
				{
					_selectionId5 = value;
					OnPropertyChanged("SelectionId5");
					OnPropertyChanged("SelectionLabel5");

					if (CodeExpansionEnabled)
						CheckExpandNarrativeOntoWorkDescription(TheMatterConstraints.Selection5, TheSelectionListItems5, value);
				}
			}
		}

		private string _selectionId6 = String.Empty;
		public string SelectionId6
		{
			get { return _selectionId6; }
			set
			{
				if (value == null)
					value = "";
				if (value != _selectionId6)
				{
					_selectionId6 = value;
					OnPropertyChanged("SelectionId6");
					OnPropertyChanged("SelectionLabel6");

					if (CodeExpansionEnabled)
						CheckExpandNarrativeOntoWorkDescription(TheMatterConstraints.Selection6, TheSelectionListItems6, value);
				}
			}
		}

		private string _selectionId7 = String.Empty;
		public string SelectionId7
		{
			get { return _selectionId7; }
			set
			{
				if (value == null)
					value = "";
				if (value != _selectionId7)
				{
					_selectionId7 = value;
					OnPropertyChanged("SelectionId7");
					OnPropertyChanged("SelectionLabel7");

					if (CodeExpansionEnabled)
						CheckExpandNarrativeOntoWorkDescription(TheMatterConstraints.Selection7, TheSelectionListItems7, value);
				}
			}
		}

		private string _selectionId8 = String.Empty;
		public string SelectionId8
		{
			get { return _selectionId8; }
			set
			{
				if (value == null)
					value = "";
				if (value != _selectionId8)
				{
					_selectionId8 = value;
					OnPropertyChanged("SelectionId8");
					OnPropertyChanged("SelectionLabel8");

					if (CodeExpansionEnabled)
						CheckExpandNarrativeOntoWorkDescription(TheMatterConstraints.Selection8, TheSelectionListItems8, value);
				}
			}
		}

		private string _selectionId9 = String.Empty;
		public string SelectionId9
		{
			get { return _selectionId9; }
			set
			{
				if (value == null)
					value = String.Empty;
				if (value != _selectionId9)
				{
					_selectionId9 = value;
					OnPropertyChanged("SelectionId9");
					OnPropertyChanged("SelectionLabel9");

					if (CodeExpansionEnabled)
						CheckExpandNarrativeOntoWorkDescription(TheMatterConstraints.Selection9, TheSelectionListItems9, value);
				}
			}
		}
		#endregion

		#region Billable

		/// <summary>
		/// New entries start billable; NewFromEntry, CopyValuesFromEntry and
		/// RevertToCommittedChanges overwrite it from the source entry.
		/// </summary>
		bool _billable = true;
		public bool Billable
		{
			get { return _billable; }
			set
			{
				SetValue(ref _billable, value);
			}
		}
		#endregion

		#region CodeExpansionEnabled

		/// <summary>
		/// Defaults to true, so ids set by hand on a fresh model expand at once. NewFromEntry,
		/// CopyValuesFromEntry and RevertToCommittedChanges switch it off around their id
		/// assignments and set it back to true afterwards, whatever it held before they ran.
		/// </summary>
		private bool _codeExpansionEnabled = true;
		public bool CodeExpansionEnabled
		{
			get { return _codeExpansionEnabled; }
			set
			{
				SetValue(ref _codeExpansionEnabled, value);
			}
		}
		#endregion

		#region IntelligentTeams

		bool _createdFromIntelligentTeams;
		public bool CreatedFromIntelligentTeams
		{
			get { return _createdFromIntelligentTeams; }
			set
			{
				SetValue(ref _createdFromIntelligentTeams, value);
			}
		}

		/// <summary>
		/// Both intelligent-team values are filled only by NewFromEntry and written back only by
		/// ToEntry; CopyValuesFromEntry leaves them as they were.
		/// </summary>
		iTimeKeepContracts.v3.UserSummary _userCreatedIntelligentTeams;
		public iTimeKeepContracts.v3.UserSummary UserCreatedIntelligentTeams
		{
			get { return _userCreatedIntelligentTeams; }
			set
			{
				SetValue(ref _userCreatedIntelligentTeams, value);
			}
		}
		#endregion

		#region Buttons

		/// <summary>
		/// Kept out of JSON output. A new TimerButtonsCapabilities is built from this model on
		/// every read, so when RequestRefreshTimerButtons raises this name, bindings receive a
		/// fresh snapshot.
		/// </summary>
		[JsonIgnore]
		public TimerButtonsCapabilities ButtonsCapabilities
		{
			get	{
				return new TimerButtonsCapabilities(this);
			}
		}
		#endregion		

		#region Code expansion
		/// <summary>
		/// Appends the chosen code's description to WorkDescription only when every guard passes:
		/// slot settings and list exist, expansion is on, the slot's ExpandNarrative flag is set,
		/// the id is in AllItems, and its description is not blank. Example: description "Met
		/// client" plus item description "Phone call" gives "Met client Phone call "; an empty
		/// description gives "Phone call ". A trailing space is always added so the next expansion
		/// joins cleanly.
		/// </summary>
		void CheckExpandNarrativeOntoWorkDescription(
			iTimeKeepContracts.v3.SelectionList theSelectionSettings,
			SmartSelectionList theListItems, string selectionId)
		{
			if (theSelectionSettings == null)
				return;

			if (theListItems == null)
				return;

			if (CodeExpansionEnabled == false)
				return;

			if (theSelectionSettings.ExpandNarrative == false)
				return;

			// The first item whose SelectionId equals the new id is used; later items with the
			// same id are ignored.
			var theItem = theListItems.AllItems
									  .Where(i => i.SelectionId == selectionId)
									  .FirstOrDefault();
			if (theItem == null)
				return;

			if (String.IsNullOrWhiteSpace(theItem.SelectionDescription))
				return;

			// A separator space is added only when the current text is non-blank and does not
			// already end in a space, so whitespace-only text has the description appended
			// straight after it.
			var newWorkDescription = WorkDescription;
			if (!String.IsNullOrWhiteSpace(newWorkDescription))
				if (!newWorkDescription.EndsWith(" ", System.StringComparison.CurrentCulture))
					newWorkDescription = newWorkDescription + " ";

			newWorkDescription = newWorkDescription + theItem.SelectionDescription + " ";
			// Assigning through the property, not the field, raises WorkDescription's change
			// notification for the appended text.
			WorkDescription = newWorkDescription;
		}

		#endregion

		#region Selections labels

		/// <summary>
		/// Builds "SelectionLabel - SelectionDescription" from the first item with a matching id,
		/// e.g. label "A100" and description "Research" give "A100 - Research". A missing list, a
		/// blank id or no matching item each yield empty rather than null. ToEntry copies these
		/// strings into the SelectionIdN_Display fields.
		/// </summary>
		private string GetSelectionLabel(string selectionId, SmartSelectionList theSelectionItems)
		{
			if (theSelectionItems == null)
				return String.Empty;

			if (String.IsNullOrWhiteSpace(selectionId))
				return String.Empty;

			var theSelection = theSelectionItems
									.AllItems
									.Where(i => i.SelectionId == selectionId)
									.FirstOrDefault();
			if (theSelection == null)
				return String.Empty;

			return theSelection.SelectionLabel + " - " + theSelection.SelectionDescription;
		}

		/// <summary>
		/// The ten label properties are computed on each read and excluded from JSON; their
		/// notifications come from the matching SelectionId setter and from
		/// NotifySelectionLabelsChanged.
		/// </summary>
		[JsonIgnore]
		public string SelectionLabel0 { get { return GetSelectionLabel(SelectionId0, TheSelectionListItems0); } }
		[JsonIgnore]
		public string SelectionLabel1 { get { return GetSelectionLabel(SelectionId1, TheSelectionListItems1); } }
		[JsonIgnore]
		public string SelectionLabel2 { get { return GetSelectionLabel(SelectionId2, TheSelectionListItems2); } }
		[JsonIgnore]
		public string SelectionLabel3 { get { return GetSelectionLabel(SelectionId3, TheSelectionListItems3); } }
		[JsonIgnore]
		public string SelectionLabel4 { get { return GetSelectionLabel(SelectionId4, TheSelectionListItems4); } }
		[JsonIgnore]
		public string SelectionLabel5 { get { return GetSelectionLabel(SelectionId5, TheSelectionListItems5); } }
		[JsonIgnore]
		public string SelectionLabel6 { get { return GetSelectionLabel(SelectionId6, TheSelectionListItems6); } }
		[JsonIgnore]
		public string SelectionLabel7 { get { return GetSelectionLabel(SelectionId7, TheSelectionListItems7); } }
		[JsonIgnore]
		public string SelectionLabel8 { get { return GetSelectionLabel(SelectionId8, TheSelectionListItems8); } }
		[JsonIgnore]
		public string SelectionLabel9 { get { return GetSelectionLabel(SelectionId9, TheSelectionListItems9); } }

		/// <summary>
		/// Re-raises everything derived from the current matter's constraints: the constraints, all
		/// ten ids, lists and labels, the timer-mode hint and Billable. Nothing is recomputed here;
		/// each getter asks the matter service again when bindings respond.
		/// </summary>
		public void NotifyMatterConstraintsChanged()
		{
			OnPropertyChanged("TheMatterConstraints");

			NotifySelectionIdsChanged();
			NotifyTheSelectionListItemsChanged();
			NotifySelectionLabelsChanged();

			OnPropertyChanged("ShowTimerModeTIP");
			OnPropertyChanged("TimerModeTIP");
			OnPropertyChanged("Billable");
		}

		private void NotifySelectionLabelsChanged()
		{
			OnPropertyChanged("SelectionLabel0");
			OnPropertyChanged("SelectionLabel1");
			OnPropertyChanged("SelectionLabel2");
			OnPropertyChanged("SelectionLabel3");
			OnPropertyChanged("SelectionLabel4");
			OnPropertyChanged("SelectionLabel5");
			OnPropertyChanged("SelectionLabel6");
			OnPropertyChanged("SelectionLabel7");
			OnPropertyChanged("SelectionLabel8");
			OnPropertyChanged("SelectionLabel9");
		}

		private void NotifyTheSelectionListItemsChanged()
		{
			OnPropertyChanged("TheSelectionListItems0");
			OnPropertyChanged("TheSelectionListItems1");
			OnPropertyChanged("TheSelectionListItems2");
			OnPropertyChanged("TheSelectionListItems3");
			OnPropertyChanged("TheSelectionListItems4");
			OnPropertyChanged("TheSelectionListItems5");
			OnPropertyChanged("TheSelectionListItems6");
			OnPropertyChanged("TheSelectionListItems7");
			OnPropertyChanged("TheSelectionListItems8");
			OnPropertyChanged("TheSelectionListItems9");
		}

		private void NotifySelectionIdsChanged()
		{
			OnPropertyChanged("SelectionId0");
			OnPropertyChanged("SelectionId1");
			OnPropertyChanged("SelectionId2");
			OnPropertyChanged("SelectionId3");
			OnPropertyChanged("SelectionId4");
			OnPropertyChanged("SelectionId5");
			OnPropertyChanged("SelectionId6");
			OnPropertyChanged("SelectionId7");
			OnPropertyChanged("SelectionId8");
			OnPropertyChanged("SelectionId9");
		}

		/// <summary>
		/// Each list getter reads TheMatterConstraints twice, for the slot's Enabled flag and its
		/// SelectionListId, and yields null when no matter is set or the slot is disabled;
		/// CheckExpandNarrativeOntoWorkDescription and GetSelectionLabel treat null as nothing to
		/// do.
		/// </summary>
		[JsonIgnore]
		public SmartSelectionList TheSelectionListItems0 { get { return GetSelectionListItems(TheMatterConstraints.Selection0.Enabled, TheMatterConstraints.Selection0.SelectionListId); } }
		[JsonIgnore]
		public SmartSelectionList TheSelectionListItems1 { get { return GetSelectionListItems(TheMatterConstraints.Selection1.Enabled, TheMatterConstraints.Selection1.SelectionListId); } }
		[JsonIgnore]
		public SmartSelectionList TheSelectionListItems2 { get { return GetSelectionListItems(TheMatterConstraints.Selection2.Enabled, TheMatterConstraints.Selection2.SelectionListId); } }
		[JsonIgnore]
		public SmartSelectionList TheSelectionListItems3 { get { return GetSelectionListItems(TheMatterConstraints.Selection3.Enabled, TheMatterConstraints.Selection3.SelectionListId); } }
		[JsonIgnore]
		public SmartSelectionList TheSelectionListItems4 { get { return GetSelectionListItems(TheMatterConstraints.Selection4.Enabled, TheMatterConstraints.Selection4.SelectionListId); } }
		[JsonIgnore]
		public SmartSelectionList TheSelectionListItems5 { get { return GetSelectionListItems(TheMatterConstraints.Selection5.Enabled, TheMatterConstraints.Selection5.SelectionListId); } }
		[JsonIgnore]
		public SmartSelectionList TheSelectionListItems6 { get { return GetSelectionListItems(TheMatterConstraints.Selection6.Enabled, TheMatterConstraints.Selection6.SelectionListId); } }
		[JsonIgnore]
		public SmartSelectionList TheSelectionListItems7 { get { return GetSelectionListItems(TheMatterConstraints.Selection7.Enabled, TheMatterConstraints.Selection7.SelectionListId); } }
		[JsonIgnore]
		public SmartSelectionList TheSelectionListItems8 { get { return GetSelectionListItems(TheMatterConstraints.Selection8.Enabled, TheMatterConstraints.Selection8.SelectionListId); } }
		[JsonIgnore]
		public SmartSelectionList TheSelectionListItems9 { get { return GetSelectionListItems(TheMatterConstraints.Selection9.Enabled, TheMatterConstraints.Selection9.SelectionListId); } }

		/// <summary>
		/// Returns null for a blank matter id, a disabled slot, or an exactly empty list id; any
		/// other id goes to the service's SmartSelectionLists dictionary, which yields null when
		/// the id is absent.
		/// </summary>
		private SmartSelectionList GetSelectionListItems(bool enabled, string selectionListId)
		{
			if (String.IsNullOrWhiteSpace(_matterId))
				return null;

			if (enabled == false)
				return null;

			if (selectionListId == String.Empty)
				return null;

			var theSelectionList = _matterService.SmartSelectionLists.GetValueOrDefault(selectionListId, null);
			return theSelectionList;
		}

		/// <summary>
		/// Produces "LOCAL-" followed by a new GUID. NotAddedToServerYet checks StartsWith("LOCAL")
		/// and CanPinTimer checks Contains("LOCAL"), so both treat such an entry as not yet on the
		/// server. Assigning the result to TimeEntryId is left to the caller.
		/// </summary>
		public string GenerateLocalTimeEntryId()
		{
			return "LOCAL-" + Guid.NewGuid().ToString();
		}

		#endregion

		#region TimeEntryId

		private string _timeEntryId = String.Empty;
		/// <summary>
		/// Null becomes empty. On a real change the old id is captured before being overwritten, so
		/// the TimeEntryIdChangedMessage carries both ids and receivers can match it against the id
		/// they held.
		/// </summary>
		public string TimeEntryId
		{
			get { return _timeEntryId; }
			set
			{
				if (value == null)
					value = string.Empty;
				if (value != _timeEntryId)
				{
					var oldTimeEntryId = _timeEntryId;
					_timeEntryId = value;
					this.OnPropertyChanged(nameof(TimeEntryId));
					_messengerService.Send<TimeEntryIdChangedMessage>(new TimeEntryIdChangedMessage() { OldTimeEntryId = oldTimeEntryId, NewTimeEntryId = value }, "TimeEntryIdChanged");
				}
			}
		}
		#endregion

		#region WorkDate

		/// <summary>
		/// Starts as today's local date with the time part dropped.
		/// </summary>
		private DateTime _workDateAsDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
		public DateTime WorkDateAsDate
		{
			get { return _workDateAsDate; }
			set
			{
				// The comparison uses the full incoming value but only its date is stored, so
				// assigning today at 15:30 over today at midnight counts as a change and raises
				// every notification, though the stored value ends the same. The derived date
				// strings, past-date flags and CanResumeTimerInTimeView are raised because they
				// read this date.
				if (value != _workDateAsDate)
				{
					_workDateAsDate = new DateTime(value.Year, value.Month, value.Day);
					this.OnPropertyChanged("WorkDateAsDate");
					this.OnPropertyChanged("WorkDate");
					this.OnPropertyChanged("WorkDateAsSortable");
					this.OnPropertyChanged("WorkDateFormatted");

					this.OnPropertyChanged("IsPastDate");
					this.OnPropertyChanged("IsPastTimer");

					this.OnPropertyChanged("CanResumeTimerInTimeView");
				}
			}
		}

		/// <summary>
		/// String form made by the shared date-only formatter; HasUncommittedChanges compares it
		/// with the committed entry's WorkDate, and ToEntry sends it as the WorkDate.
		/// </summary>
		public string WorkDate
		{
			get
			{
				var theDateOnly = WorkDateAsDate;
				return iTimeKeepUtils.FormatDateOnly(this.WorkDateAsDate);
			}
		}

		/// <summary>
		/// Sort key computed by WorkDateCollection from the date, for ordering entries by work
		/// date.
		/// </summary>
		public long WorkDateAsSortable
		{
			get
			{
				return WorkDateCollection.CalculateWorkDateCollectionSortKey(this.WorkDateAsDate);
			}
		}

		public string WorkDateFormatted
		{
			get
			{
				return WorkDateAsDate.ToGroupDateFormat();
			}
		}
		#endregion

		#region WorkDescription

		string _workDescription = String.Empty;
		/// <summary>
		/// Null becomes empty. User edits and code expansion both pass through this setter, so it
		/// is the single place a description change is announced.
		/// </summary>
		public string WorkDescription
		{
			get { return _workDescription; }
			set
			{
				if (value == null)
					value = "";
				if (value != _workDescription)
				{
					_workDescription = value;
					this.OnPropertyChanged("WorkDescription");
				}
			}
		}
		#endregion

		#region WorkHours

		decimal _workHours;
		/// <summary>
		/// RunTimer converts these hours to milliseconds and then zeroes them, and StopTimer zeroes
		/// them too, so while the entry is in timer mode its time lives in the timer fields and
		/// this stays 0. WorkHoursForDailyTotal is re-raised because it reads this value.
		/// </summary>
		public decimal WorkHours
		{
			get { return _workHours; }
			set
			{
				if (value != _workHours)
				{
					_workHours = value;
					this.OnPropertyChanged("WorkHours");
					this.OnPropertyChanged("WorkHoursFormatted");

					this.OnPropertyChanged("WorkHoursForDailyTotal");
				}
			}
		}

		DateTime? _startTime;
		/// <summary>
		/// Start and end are held in local time: the loaders apply ToLocalTime to the contract's
		/// values, and ToEntry applies ToUniversalTime when sending them back.
		/// </summary>
		public DateTime? StartTime
		{
			get { return _startTime; }
			set
			{
				SetValue(ref _startTime, value);
			}
		}

		DateTime? _endTime;
		public DateTime? EndTime
		{
			get { return _endTime; }
			set
			{
				SetValue(ref _endTime, value);
			}
		}

		[JsonIgnore]
		public string WorkHoursFormatted
		{
			get { return WorkHours.ToStringFormatHour(); }
		}

		/// <summary>
		/// Adds 0 for entries in timer mode and for Draft or SaveError entries, otherwise
		/// WorkHours; e.g. a Saved entry with 1.5 hours adds 1.5, while the same entry as Draft
		/// adds 0. Its notification comes only from the WorkHours setter, not from Status or timer
		/// changes.
		/// </summary>
		public decimal WorkHoursForDailyTotal
		{
			get
			{
				if (this.IsInTimerMode)
					return 0;

				if (this.Status == "Draft" || this.Status == "SaveError")
					return 0;

				return this.WorkHours;
			}
		}
		#endregion

		#region TimerAlias

		/// <summary>
		/// NewFromEntry assigns the backing field directly, so loading an alias raises no
		/// notification; CopyValuesFromEntry does not copy it at all.
		/// </summary>
		string _timerTemplateAlias = string.Empty;
		public string TimerTemplateAlias
		{
			get { return _timerTemplateAlias; }
			set
			{
				SetValue(ref _timerTemplateAlias, value);
			}
		}

		#endregion

		#region CreatedOn

		/// <summary>
		/// Defaults to the current UTC time, formatted as a string when the model is built; the
		/// loaders replace it with the server's value.
		/// </summary>
		private string _createdOn = iTimeKeepUtils.FormatUTCDateTime(DateTime.UtcNow);
		public string CreatedOn
		{
			get { return _createdOn; }
			set
			{
				if (value == null)
					value = "";
				if (value != _createdOn)
				{
					_createdOn = value;
					this.OnPropertyChanged("CreatedOn");
					this.OnPropertyChanged("CreatedOnAsSortable");
				}
			}
		}

		/// <summary>
		/// A blank value gives 0, so such entries sort before all others in ascending order;
		/// otherwise the string is parsed as UTC and its Ticks are returned.
		/// </summary>
		public long CreatedOnAsSortable
		{
			get
			{
				if (String.IsNullOrWhiteSpace(CreatedOn))
					return 0;

				var theCreatedOnDateTimeUTC = iTimeKeepUtils.ParseUTCDateTime(this.CreatedOn, false);
				return theCreatedOnDateTimeUTC.Ticks;
			}
		}
		#endregion

		#region ReadOnlyFields

		IEnumerable<string> _readOnlyFields;

		/// <summary>
		/// A null store reads as a new empty list, so the Is...Enabled checks can call Contains
		/// directly. The loaders lower-case the names and those checks compare against lower-case
		/// keys such as "matterid", so names assigned here in another case will not match.
		/// </summary>
		public IEnumerable<string> ReadOnlyFields
		{
			get { return _readOnlyFields ?? new List<string>(); }
			set { this._readOnlyFields = value; }
		}
		#endregion

		#region Status

		private string _status = "";
		/// <summary>
		/// Status is a plain string compared against literals throughout: "Draft", "Saved",
		/// "SavePending", "SaveError", "Saving", "Final", "FinalEditable", "Template" and
		/// "TemplateSaving"; any other value matches none of the checks. Null becomes empty. A
		/// property that reads Status needs its name raised here or elsewhere; IsSubmittable, for
		/// example, is raised by NotifyTimerFieldsChanged.
		/// </summary>
		public string Status
		{
			get { return _status; }
			set
			{
				if (value == null)
					value = "";
				if (value != _status)
				{
					_status = value;
					OnPropertyChanged("Status");
					OnPropertyChanged("BallIconSource");
					OnPropertyChanged("IsPendingSubmission");
					OnPropertyChanged("IsEditable");
					OnPropertyChanged("NotEditableMessage");
					OnPropertyChanged("MainTitle");
					OnPropertyChanged("HasErrors");
					OnPropertyChanged("IsTimecardError");
					OnPropertyChanged("HasProblems");
					OnPropertyChanged("IsTemplate");
				}
			}
		}
		#endregion

		#region StatusDate
		private string _statusDate = string.Empty;
		public string StatusDate
		{
			get { return _statusDate; }
			set
			{
				if (value == null)
					value = "";
				if (value != _statusDate)
				{
					_statusDate = value;
					this.OnPropertyChanged("StatusDate");
				}
			}
		}
		#endregion

		#region SaveErrorInformation

		private string _saveErrorInformationErrorCode = string.Empty;
		/// <summary>
		/// Error code from the server's save-error information: "" and "OK" mean no error for a
		/// Saved entry, while "BAD_CONNECTION" counts as an error in any status (see
		/// IsTimecardError). A change re-raises the error flags that read it.
		/// </summary>
		public string SaveErrorInformationErrorCode
		{
			get { return _saveErrorInformationErrorCode; }
			set
			{
				if (value == null)
					value = "";
				if (value != _saveErrorInformationErrorCode)
				{
					_saveErrorInformationErrorCode = value;
					this.OnPropertyChanged("SaveErrorInformationErrorCode");
					this.OnPropertyChanged("HasErrors");
					this.OnPropertyChanged("IsTimecardError");
					this.OnPropertyChanged("HasProblems");
				}
			}
		}

		string _saveErrorInformationErrorDescription = "";
		public string SaveErrorInformationErrorDescription
		{
			get { return _saveErrorInformationErrorDescription; }
			set
			{
				if (value == null)
					value = string.Empty;

				// The literal token "ITK_CRLF" is turned into a newline before the compare, so the
				// stored text is the converted form, assigning the same raw text again is a no-op,
				// and ToEntry sends the converted text back.
				var valueCorrected = value.Replace("ITK_CRLF", "\n");
				if (valueCorrected != _saveErrorInformationErrorDescription)
				{
					_saveErrorInformationErrorDescription = valueCorrected;
					this.OnPropertyChanged("SaveErrorInformationErrorDescription");
				}
			}
		}

		private string _saveErrorInformationErrorLabel = string.Empty;
		public string SaveErrorInformationErrorLabel
		{
			get { return _saveErrorInformationErrorLabel; }
			set
			{
				if (value == null)
					value = "";
				if (value != _saveErrorInformationErrorLabel)
				{
					_saveErrorInformationErrorLabel = value;
					this.OnPropertyChanged("SaveErrorInformationErrorLabel");
				}
			}
		}

		public bool HasErrors
		{
			get
			{
				return this.IsTimecardError;
			}
		}

		/// <summary>
		/// An entry is in error when its status is SaveError, when it is Saved with a code other
		/// than "" or "OK", or when the code is "BAD_CONNECTION" in any status. Example: a Draft
		/// with "BAD_CONNECTION" is an error, a Draft with any other code is not, and a Saved entry
		/// with any code besides "" and "OK" is.
		/// </summary>
		public bool IsTimecardError
		{
			get
			{
				if (Status == "SaveError")
					return true;
				if (Status == "Saved" && SaveErrorInformationErrorCode != "" && SaveErrorInformationErrorCode != "OK")
					return true;
				if (SaveErrorInformationErrorCode == "BAD_CONNECTION")
					return true;
				return false;
			}
		}

		/// <summary>
		/// True when at least one issue of any severity is listed; a null list gives false.
		/// </summary>
		public bool HasAlerts
		{
			get
			{
				var theIssues = this._timeCardIssues;
				if (theIssues == null)
					return false;

				var result = theIssues.Any();
				return result;
			}
		}

		public bool HasProblems
		{
			get
			{
				if (this.HasAlerts)
				{
					return true;
				}
				if (this.HasErrors)
				{
					return true;
				}
			return false;
			}
		}
		#endregion

		#region HasMandatoryFieldNotCompleted* properties

		/// <summary>
		/// Checks the required fields other than hours: a work date string and, unless the matter's
		/// constraints allow an empty description, a non-empty description.
		/// </summary>
		[JsonIgnore]
		public bool HasMandatoryFieldNotCompletedWOWorkHours
		{
			get
			{
				if (String.IsNullOrEmpty(this.WorkDate))
					return true;

				if (!this.TheMatterConstraints.AllowEmptyDescription && String.IsNullOrEmpty(this.WorkDescription))
					return true;

				return false;
			}
		}

		/// <summary>
		/// Also requires non-zero hours, so any entry with 0 hours reports true whatever its
		/// description; since timer mode keeps WorkHours at 0, a timer entry always reports true
		/// here. Example: date set, 2.0 hours, empty description, constraints disallowing empty
		/// gives true; the same with AllowEmptyDescription gives false.
		/// </summary>
		public bool HasMandatoryFieldNotCompleted
		{
			get
			{
				if (!String.IsNullOrEmpty(this.WorkDate) && this.WorkHours != 0)
				{
					if (this.TheMatterConstraints.AllowEmptyDescription)
					{
						return false;
					}
					else
					{
						if (String.IsNullOrEmpty(this.WorkDescription))
						{
							return true;
						}
						else
						{
							return false;
						}
					}
				}

				return true;
			}
		}
		#endregion

		/// <summary>
		/// Exactly one issue shows its own Label. Otherwise any Error together with any Warning
		/// gives "Multiple Errors &amp; Alerts!", Errors alone give "Multiple Errors!", two or more
		/// issues without errors give "Multiple Alerts!", and no issues give empty. Example: one
		/// Error and two Warnings give "Multiple Errors &amp; Alerts!". Reading it also replaces a
		/// null list with an empty one.
		/// </summary>
		public string AlertText
		{
			get
			{
				if (_timeCardIssues == null)
					_timeCardIssues = new List<TimeCardIssue>();
				if (_timeCardIssues.Count == 1)
				{
					return _timeCardIssues.First().Label;
				}

				// The else pairs with the inner if, so once any Error exists one of the two error
				// texts is returned and the alert count below is not reached.
				if (_timeCardIssues.Any(x => x.Severity == Severity.Error))
					if (_timeCardIssues.Any(x => x.Severity == Severity.Warning))
						return "Multiple Errors & Alerts!";
					else
						return "Multiple Errors!";

				if (_timeCardIssues.Count > 1)
					return "Multiple Alerts!";

				return "";
			}
		}

		#region SubscriptionId
		public int SubscriptionId
		{
			get { return _subscriptionId; }
			set
			{
				if (value != _subscriptionId)
				{
					_subscriptionId = value;
					this.OnPropertyChanged("SubscriptionId");
				}
			}
		}
		private int _subscriptionId;
		#endregion

		#region Versions

		/// <summary>
		/// Milliseconds banked before the current run; it can only be changed through SetTimer.
		/// </summary>
		public int TimerAccumulatedMilliseconds { get { return _timerAccumulatedMilliseconds; } }
		int _timerAccumulatedMilliseconds;
		public string VersionId
		{
			get { return _versionId; }
			set
			{
				if (value == null)
					value = "";
				if (value != _versionId)
				{
					_versionId = value;
					OnPropertyChanged("VersionId");
				}
			}
		}
		private string _versionId = "";

		/// <summary>
		/// Start of the current run, null while paused or not a timer. TotalTimerRunningTimeInMs
		/// subtracts it from DateTime.UtcNow, so the elapsed figure is right only when it holds a
		/// UTC time.
		/// </summary>
		public DateTime? TimerStartingTime { get { return _timerStartingTime; } }
		DateTime? _timerStartingTime;

		/// <summary>
		/// True when the entry is to be submitted rather than kept as a draft and still has issues;
		/// ValidateBeforeSave then asks for validation.
		/// </summary>
		public bool RequireRevalidation { get { return (ToBeSavedAsDraft == false && this.TimeCardIssues.Any()); } }
		#endregion

		#region TimerManagementMethods
		/// <summary>
		/// The one place the two timer fields change: both are overwritten and every timer-derived
		/// property is raised, so passing a null start leaves the timer paused with the given
		/// banked time.
		/// </summary>
		public void SetTimer(int timerAccumulatedMilliseconds, DateTime? startingTime = null)
		{
			_timerAccumulatedMilliseconds = timerAccumulatedMilliseconds;
			_timerStartingTime = startingTime;
			NotifyTimerFieldsChanged();
		}

		/// <summary>
		/// Clears both timer fields, after which IsInTimerMode reports false.
		/// </summary>
		public void SetToZero()
		{
			this.SetTimer(0, null);
		}

		/// <summary>
		/// Pauses a running timer by banking its total: e.g. 60,000 ms banked plus a run started 30
		/// s ago stores 90,000 ms with no start time, elapsed time being taken from the current UTC
		/// clock. Hours are zeroed because the time now lives in the timer fields. A timer that is
		/// not running is left as is.
		/// </summary>
		public void StopTimer(DateTime asOfThisTime)
		{
			if (this.TimerStartingTime == null)
				return;
			// The cast drops the fractional millisecond; an int holds at most about 24.8 days of
			// milliseconds.
			var result = (int)this.TotalTimerRunningTimeInMs;
			this.SetTimer(result, null);
			this.WorkHours = 0;
		}

		/// <summary>
		/// A run already in progress keeps its start time, so a second start cannot reset it;
		/// otherwise RunTimer takes the given start.
		/// </summary>
		public void StartTimer(DateTime asOfThisTime)
		{
			if (this.TimerStartingTime != null)
				return;
			RunTimer(asOfThisTime);
		}

		/// <summary>
		/// Re-runs from the existing start time, which re-establishes the one-second tick and the
		/// current-timer registration without moving the start; a paused or non-timer entry is
		/// untouched.
		/// </summary>
		public void RunTimer()
		{
			if (this.TimerStartingTime != null)
				RunTimer(this.TimerStartingTime.Value);
		}

		/// <summary>
		/// Starts or resumes a run at asOfThisTime. An entry not yet in timer mode has its logged
		/// hours moved into the timer, e.g. 1.5 hours become 5,400,000 ms; an entry already in
		/// timer mode keeps its banked time. Then the start is set, a one-second system tick
		/// calling TimerTick begins, WorkHours is cleared, and the card manager records this id as
		/// the current timer.
		/// </summary>
		public void RunTimer(DateTime asOfThisTime)
		{
			// Starts from the banked value; the branch below replaces it only for an entry not yet
			// in timer mode.
			int TimerMilliseconds = this.TimerAccumulatedMilliseconds;
			//empty timer
			if (!this.IsInTimerMode)
			{
				//transfer timer data from LogHours
				var milliseconds = (int)(this.WorkHours * 60 * 60 * 1000);
				// The decimal-to-int cast truncates, and hours above about 596.5 exceed the int
				// range, where the cast throws OverflowException; negative hours are clamped to 0.
				if (milliseconds < 0)
					milliseconds = 0;
				//if timer is at zero, just copy over the value (we won't overwrite below)
				if (TimerMilliseconds < 0) TimerMilliseconds = 0;
				// Outside timer mode there is no start time and the banked value is 0, so in this
				// branch the hours always become the banked time.
				if (TimerMilliseconds == 0)
					TimerMilliseconds = milliseconds;
			}
			//start the timer
			this.SetTimer(TimerMilliseconds, asOfThisTime);
			//tick seconds
			_systemTimer.StartTimer(TimeSpan.FromSeconds(1), TimerTick);
			//clear the value being stored in work hours
			this.WorkHours = 0;
			//tell the service what timecard we are running the timer on
			_timeCardManager.CurrentTimerId = this.TimeEntryId;
		}
		#endregion

		#region Enablements

		/// <summary>
		/// Only an entry still in Draft status can be kept as a draft.
		/// </summary>
		public bool CanBeSavedAsDraft => this.Status == "Draft";

		/// <summary>
		/// The choice to keep the entry as a draft instead of submitting it; a change re-raises
		/// every caption, hint and visibility that reads it. RefreshEntryWithNewDataAndNotify
		/// resets it to false once the entry is neither Draft nor a timer.
		/// </summary>
		public bool ToBeSavedAsDraft
		{
			get { return _toBeSavedAsDraft; }
			set
			{
				if (value != _toBeSavedAsDraft)
				{
					_toBeSavedAsDraft = value;
					this.OnPropertyChanged(nameof(this.ToBeSavedAsDraft));

					this.OnPropertyChanged(nameof(this.SaveActionText));
					this.OnPropertyChanged(nameof(this.SaveAndAddNew));
					this.OnPropertyChanged(nameof(this.SaveAction));
					this.OnPropertyChanged(nameof(this.SaveAsDraftTIP));
					this.OnPropertyChanged(nameof(this.ShowSaveAsDraftTIP));
					this.OnPropertyChanged(nameof(this.ShowSaveAsDraft));
					this.OnPropertyChanged(nameof(this.MainTitle));
					this.OnPropertyChanged(nameof(this.TimerModeTIP));
					this.OnPropertyChanged(nameof(this.ShowTimerModeTIP));
				}
			}
		}

		private bool _toBeSavedAsDraft;

		/// <summary>
		/// Affects only the captions; SaveActionText gets a " +" suffix while it is set.
		/// </summary>
		public bool SaveAndAddNew
		{
			get { return _saveAndAddNew; }
			set
			{
				if (value != _saveAndAddNew)
				{
					_saveAndAddNew = value;
					this.OnPropertyChanged(nameof(this.SaveAndAddNew));
					this.OnPropertyChanged(nameof(this.SaveActionText));
					this.OnPropertyChanged(nameof(this.SaveAndAddNew));
					this.OnPropertyChanged(nameof(this.SaveAction));
				}
			}
		}
		private bool _saveAndAddNew;

		/// <summary>
		/// Validation is skipped only for a Draft being saved as a draft with no outstanding
		/// issues, and then only when draft validation is not forced or the matter is temporary.
		/// Example: Draft, save-as-draft, forced validation on, regular matter gives true; the same
		/// with a temporary matter gives false; any non-Draft status gives true.
		/// </summary>
		public bool ValidateBeforeSave
		{
			get
			{
				if (this.Status != "Draft")
					return true;

				if (this.RequireRevalidation)
					return true;

				if (!this.ToBeSavedAsDraft)
					return true;

				if (!_property.ForceDraftValidation())
					return false;

				if (this.TheMatter.IsTemporaryMatter())
					return false;

				return true;
			}
		}

		public bool ShowSaveAsDraft
		{
			get
			{
				if (this.Status != "Draft")
					return false;						//never shown on already existing non draft time

				if (!_property.AllowUserToCreateDraftEntries())
					return false;

				return true;
			}
		}

		/// <summary>
		/// Non-empty only for a Draft the user is keeping as a draft where the property service
		/// allows drafts; the wording depends on whether drafts are still validated.
		/// ShowSaveAsDraftTIP only tests this text for emptiness, so any non-empty text here makes
		/// the hint visible.
		/// </summary>
		public string SaveAsDraftTIP
		{
			get
			{
				if (this.Status != "Draft")
					return "";

				if (!_property.AllowUserToCreateDraftEntries())
					return "";

				if (!this.ToBeSavedAsDraft)
					return "";

				if (_property.ForceDraftValidation())
					return "Drafts will not be submitted to your billing system.";
				else
					return "Drafts will not be validated or submitted to your billing system.";
			}
		}

		public bool ShowSaveAsDraftTIP
		{
			get
			{
				var stringValue = this.SaveAsDraftTIP;
				if (stringValue == "")
					return false;
				return true;
			}
		}

		/// <summary>
		/// Visibility follows the text alone: empty hides the hint, anything else shows it.
		/// </summary>
		public bool ShowTimerModeTIP
		{
			get
			{
				var stringValue = this.TimerModeTIP;
				if (stringValue == "")
					return false;
				return true;
			}
		}

		/// <summary>
		/// The warning appears only for an entry in timer mode being submitted rather than kept as
		/// a draft, whose matter allows zero hours and whose system allows time-entry updates. The
		/// system flag is read through SettingsApp.Current() on each call.
		/// </summary>
		public string TimerModeTIP
		{
			get
			{
				if (!this.IsInTimerMode)
					return "";
				if (!this.TheMatterConstraints.AllowZeroWorkHours)
					return "";
				if (!(SettingsApp.Current().GlobalInfo.SystemAllowsTimeEntryUpdate))
					return "";
				if (this.ToBeSavedAsDraft)
					return "";
				return "Your billing system may show zero hours until you END this timer.";
			}
		}

		/// <summary>
		/// Example: submitting a Draft with save-and-add-new on gives "Submit +", saving a Final
		/// entry gives "Save".
		/// </summary>
		public string SaveActionText
		{
			get
			{
				if (SaveAndAddNew)
					return ActionText + " +";
				return ActionText;
			}
		}

		/// <summary>
		/// Always appends " and add new" whatever SaveAndAddNew holds, e.g. "Submit and add new".
		/// </summary>
		public string SaveAction
		{
			get
			{
				return ActionText + " and add new";
			}
		}

		/// <summary>
		/// "Submit" only for a Draft that is not being kept as a draft; everything else, including
		/// saving as a draft, reads "Save".
		/// </summary>
		string ActionText
		{
			get
			{
				if (this.ToBeSavedAsDraft)
					return "Save";

				if (this.Status != "Draft")
					return "Save";

				return "Submit";
			}
		}

		/// <summary>
		/// Checks run in order, so a timer or template is titled "Edit timer" even when not yet on
		/// the server or not editable, and an entry with a blank or local id is "Add Time".
		/// </summary>
		public string MainTitle
		{
			get
			{
				if (this.IsTimer)
					return "Edit timer";
				if (this.NotAddedToServerYet)
					return "Add Time";
				if (this.IsEditable)
					return "Edit Time";
				else
					return "View Time";
			}
		}

		/// <summary>
		/// Only Saving and Final lock the entry; FinalEditable stays editable here, whereas
		/// IsTimersEditable also excludes it.
		/// </summary>
		public bool IsEditable
		{
			get { return this.Status != "Saving" && this.Status != "Final"; }
		}

		public bool IsTemplate { get { return this.Status == "Template" || this.Status == "TemplateSaving"; } }

		public bool IsPastTimer { get {	return this.IsPastDate && this.IsInTimerMode; } }

		/// <summary>
		/// Compares against the local date, so yesterday's entries count as past from local
		/// midnight; no notification fires when the day rolls over, only when WorkDateAsDate
		/// changes.
		/// </summary>
		public bool IsPastDate { get { return DateTime.Today > this.WorkDateAsDate; } }

		/// <summary>
		/// A template counts as unstarted while it is not running, has under 100 ms banked and zero
		/// hours, so a few stray milliseconds do not mark it started.
		/// </summary>
		public bool IsUnStartedTemplate { get { return IsTemplate && IsTimerRunning == false && this.TimerAccumulatedMilliseconds < 100 && this.WorkHours == 0; } }

		public bool IsTimersEditable
		{
			get { return this.Status != "Saving" && this.Status != "Final" && this.Status != "FinalEditable"; }
		}

		/// <summary>
		/// Gives a message exactly for the two statuses that make IsEditable false, and empty
		/// otherwise.
		/// </summary>
		public string NotEditableMessage
		{
			get
			{
				switch (this.Status)
				{
					case "Saving":
						return "This entry was submitted and cannot be edited.";
					case "Final":
						return "This entry is final and cannot be edited.";
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// An entry is a timer while running, or while it holds any non-zero banked time, negative
		/// included; only SetTimer with 0 and no start takes it out.
		/// </summary>
		public bool IsInTimerMode
		{
			get
			{
				if (this.TimerStartingTime != null)
					return true;

				return TimerAccumulatedMilliseconds != 0;
			}
		}

		/// <summary>
		/// Templates count as timers even with nothing banked and no start.
		/// </summary>
		public bool IsTimer { get { return this.IsInTimerMode || this.IsTemplate; } }

		public bool IsResetable
		{
			get { return TimerAccumulatedMilliseconds > 1 || IsTimerRunning; }
		}

		/// <summary>
		/// Submittable means a Draft with no save error, no Error-severity issue (warnings are
		/// allowed), not a timer or template, and a matter that is set and not temporary. Example:
		/// a Draft with one Warning and a regular matter is submittable; the same with an Error is
		/// not.
		/// </summary>
		public bool IsSubmittable
		{
			get
			{
				if (this.Status == "SaveError")
					return false;
				if (!this.TimeCardIssues.All(y => y.Severity != Severity.Error))
					return false;
				if (this.IsTimer)
					return false;
				if (string.IsNullOrEmpty(MatterId))
					return false;
				if (this.TheMatter.IsTemporaryMatter())
					return false;
				return (this.Status == "Draft");
			}
		}

		public bool IsPendingSubmission
		{
			get
			{
				return this.Status == "Draft";
			}
		}

		public bool IsTimerRunning
		{
			get { return TimerStartingTime != null; }
		}

		/// <summary>
		/// Starting needs a current or future date, an entry not already in timer mode, and a
		/// status other than Saving, Final or FinalEditable.
		/// </summary>
		public bool CanStartTimer
		{
			get
			{
				if (this.IsPastDate)
					return false;
				if (this.IsInTimerMode)
					return false;
				if (this.IsTimersEditable == false)
					return false;
				return true;
			}
		}

		/// <summary>
		/// Resuming needs a paused timer (in timer mode but not running) that is not dated in the
		/// past and whose status allows timer edits.
		/// </summary>
		public bool CanResumeTimer
		{
			get
			{
				if (this.IsPastTimer)
					return false;
				if (this.IsTimersEditable == false)
					return false;
				if (this.IsInTimerMode == false)
					return false;
				if (this.IsTimerRunning)
					return false;
				return true;
			}
		}

		/// <summary>
		/// Stopping needs a running timer, while ending needs only timer mode, so a paused timer
		/// can be ended but not stopped.
		/// </summary>
		public bool CanStopTimer
		{
			get { return this.IsInTimerMode && IsTimerRunning && IsTimersEditable; }
		}

		/// <summary>
		/// Nudging and the end button also cover templates through IsTimer, even though ending
		/// itself needs timer mode.
		/// </summary>
		public bool CanNudgeTimer
		{
			get { return this.IsTimer && IsTimersEditable; }
		}

		public bool CanEndTimer
		{
			get { return this.IsInTimerMode && IsTimersEditable; }
		}

		public bool EndTimerVisible
		{
			get { return this.IsTimer && IsTimersEditable; }
		}

		/// <summary>
		/// Pinning is refused for SaveError, Final, Saving and Saved statuses and for any id
		/// containing "LOCAL", the prefix GenerateLocalTimeEntryId uses. The id is never null
		/// because its setter turns null into empty.
		/// </summary>
		public bool CanPinTimer
		{
			get
			{
				if (this.Status == "SaveError")
					return false;
				if (this.Status == "Final")
					return false;
				if (this.Status == "Saving")
					return false;
				if (this.Status == "Saved")
					return false;
				if (this.TimeEntryId.Contains("LOCAL"))
					return false;
				return true;
			}
		}

		/// <summary>
		/// Raised by SetTimer after every timer change; a new timer-derived property needs its name
		/// added here or its bindings will not refresh when the timer changes.
		/// </summary>
		private void NotifyTimerFieldsChanged()
		{
			OnPropertyChanged("TimerAccumulatedMilliseconds");
			OnPropertyChanged("TimerStartingTime");
			OnPropertyChanged("IsTimerRunning");
			OnPropertyChanged("CanStartTimer");
			OnPropertyChanged("CanResumeTimer");
			OnPropertyChanged("CanStopTimer");
			OnPropertyChanged("CanNudgeTimer");
			OnPropertyChanged("CanEndTimer");
			OnPropertyChanged("EndTimerVisible");
			OnPropertyChanged("IsInTimerMode");
			OnPropertyChanged("IsSubmittable");
			OnPropertyChanged("TotalTimerRunningTimeInMs");
			OnPropertyChanged("TotalTimerRunningTimeInMsFormatted");
			OnPropertyChanged("IsCurrentTimerAndCanResumeTimer");
			OnPropertyChanged("IsCurrentTimerAndCanPauseTimer");
			OnPropertyChanged("CanResumeTimerInTimeView");
			OnPropertyChanged("CanPauseTimerInTimeView");
			OnPropertyChanged("IsCurrentTimer");
			OnPropertyChanged("SaveAsDraftTIP");
			OnPropertyChanged("ShowSaveAsDraftTIP");
			OnPropertyChanged("TimerModeTIP");
			OnPropertyChanged("ShowTimerModeTIP");
			OnPropertyChanged("IsQuickTimer");
			OnPropertyChanged("IsTimer");
			OnPropertyChanged("MainTitle");
		}
		#endregion

		#region PendingOperation

		/// <summary>
		/// The setter moves the PropertyChanged handler from the old controller to the new one, so
		/// only the current controller updates this entry's pending flag and ball colour; without
		/// the unsubscribe a replaced controller would keep raising changes on this model.
		/// </summary>
		PendingServerOperationController _pendingOperation;

		[JsonIgnore]
		public PendingServerOperationController PendingOperation
		{
			get
			{
				return _pendingOperation;
			}
			set
			{
				// A null controller is accepted and simply leaves no handler attached.
				if (value != _pendingOperation)
				{
					if (_pendingOperation != null)
						_pendingOperation.PropertyChanged -= ServerOperationResultChanged;
					_pendingOperation = value;
					if (_pendingOperation != null)
						_pendingOperation.PropertyChanged += ServerOperationResultChanged;
					OnPropertyChanged("PendingOperation");
					OnPropertyChanged("HasServerOperationPending");
					OnPropertyChanged("BallIconSource");
				}
			}
		}

		/// <summary>
		/// Reacts only to ServerResponseStatus and IsOperationInProgress, re-raising the pending
		/// flag and the ball colour that reads it; other controller properties are ignored.
		/// </summary>
		void ServerOperationResultChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(PendingServerOperationController.ServerResponseStatus))
			{
				OnPropertyChanged("HasServerOperationPending");
				OnPropertyChanged("BallIconSource");
			}
			if (e.PropertyName == "IsOperationInProgress")
			{
				OnPropertyChanged("HasServerOperationPending");
				OnPropertyChanged("BallIconSource");
			}
		}

		/// <summary>
		/// No controller counts as nothing pending.
		/// </summary>
		public bool HasServerOperationPending
		{
			get
			{
				if (this.PendingOperation == null)
					return false;
				return this.PendingOperation.IsOperationInProgress;
			}
		}
		#endregion

		#region Timer Specific

		/// <summary>
		/// True when the entry is in timer mode and the card manager's CurrentTimerId equals this
		/// id. The setter ignores its value and only re-raises, so callers can refresh it after the
		/// manager's current id changes.
		/// </summary>
		public bool IsCurrentTimer
		{
			get
			{
				if (this.IsInTimerMode == false) return false;
				if (_timeCardManager.CurrentTimerId == TimeEntryId)
				{
					return true;
				}
				return false;
			}
			set
			{
				this.OnPropertyChanged("IsCurrentTimer");
			}
		}

		/// <summary>
		/// Each of these four view flags also turns false while DisableTimer is set.
		/// </summary>
		public bool IsCurrentTimerAndCanResumeTimer
		{
			get
			{
				//suppress server calls while view in running
				if (this.IsCurrentTimer && this.CanResumeTimer && !DisableTimer)
				{
					return true;
				}
				return false;
			}
		}

		public bool IsCurrentTimerAndCanPauseTimer
		{
			get
			{
				//suppress server calls while view in running
				if (this.IsCurrentTimer && this.CanStopTimer && !DisableTimer)
				{
					return true;
				}
				return false;
			}
		}

		public bool CanResumeTimerInTimeView
		{
			get { return CanResumeTimer && !DisableTimer; }
		}

		public bool CanPauseTimerInTimeView
		{
			get { return CanStopTimer && !DisableTimer; }
		}
		#endregion

		/// <summary>
		/// Clears only description and hours; matter, date, selections and ids stay in place for
		/// the next entry.
		/// </summary>
		public void RefreshToNewEntry()
		{
			this.WorkDescription = string.Empty;
			this.WorkHours = 0;
		}

		/// <summary>
		/// Helper property to see if the entry has been added to server yet
		/// </summary>
		public bool NotAddedToServerYet
		{
			// Blank ids and ids starting with "LOCAL" (see GenerateLocalTimeEntryId) both count as
			// not yet added.
			get
			{
				if (String.IsNullOrWhiteSpace(this.TimeEntryId))
					return true;
				if (this.TimeEntryId.StartsWith("LOCAL"))
					return true;
				return false;
			}
		}

		/// <summary>
		/// Banked milliseconds plus time since the current run began, measured against
		/// DateTime.UtcNow: 90,000 banked with a run started 10 s ago gives 100,000. The value
		/// grows with every read while running, which is why TimerTick re-raises it each second.
		/// </summary>
		public double TotalTimerRunningTimeInMs
		{
			get
			{
				double currentRunningSpan = 0;
				if (this.TimerStartingTime != null)
				{
					currentRunningSpan = (DateTime.UtcNow - this.TimerStartingTime.Value).TotalMilliseconds;
				}
				return this.TimerAccumulatedMilliseconds + currentRunningSpan;
			}
		}

		/// <summary>
		/// Shows hours:mm:ss with hours not wrapped at 24: 93,784,000 ms is 1 day 2 h 3 min 4 s and
		/// shows "26:03:04". Exactly 0 returns "0:00:00" before the debug log call; every other
		/// value is logged on each read.
		/// </summary>
		public string TotalTimerRunningTimeInMsFormatted
		{
			get
			{
				var millisecondsToFormat = this.TotalTimerRunningTimeInMs;
				if (millisecondsToFormat == 0)
					return $"{0}:{0:00}:{0:00}";
				TimeSpan span = TimeSpan.FromMilliseconds(millisecondsToFormat);
				// Days are folded back into hours so long runs keep counting past 24; the Seconds
				// component drops fractions, so 999 ms shows "0:00:00".
				double totalHours = ((span.Days * 24) + span.Hours);
				var result = $"{totalHours}:{span.Minutes:00}:{span.Seconds:00}";
				this.Log().Debug(result);
				return result;
			}
		}

		public delegate void RefreshTimerButtonsHandler(TimerButtonsCapabilities visibilityStatus);
		public event RefreshTimerButtonsHandler RefreshTimerButtons;
		/// <summary>
		/// RefreshSelections subscribers are invoked through RequestRefreshSelections, which
		/// RefreshEntryWithNewDataAndNotify calls after loading new data.
		/// </summary>
		public delegate void RefreshSelectionsHandler();
		public event RefreshSelectionsHandler RefreshSelections;

		/// <summary>
		/// A metadata field indicating where the entry came from (i.e "DayView", "Standard", etc..)
		/// </summary>
		public string CreatedFrom { get; set; }

		/// <summary>
		/// Tracking the bounds of when the last time this entry was edited
		/// </summary>
		public DateTime LastEditStartTime { get; set; }
		
		public DateTime LastEditEndTime { get; set; }

		/// <summary>
		/// Stays null until the first RegisterFeatureUsed call creates it; ClearFeaturesUsed copes
		/// with null.
		/// </summary>
		public List<string> FeaturesUsed { get; private set; }

		/// <summary>
		/// Records a name once, and only if it appears in TimecardFeatures.AllFeatures; true is
		/// returned only when a name is actually added. Example: registering a known feature twice
		/// gives true then false; an unknown name gives false, though the list is still created
		/// empty.
		/// </summary>
		public bool RegisterFeatureUsed(string feature)
		{
			if (FeaturesUsed == null)
				FeaturesUsed = new List<string>();
			if (FeaturesUsed.Contains(feature))
				return false;
			if (iTimeKeepContracts.v3.TimecardFeatures.AllFeatures.Contains(feature) == false)
				return false;
			
			FeaturesUsed.Add(feature);
			return true;
		}

		public void ClearFeaturesUsed()
		{
			FeaturesUsed?.Clear();
		}

		/// <summary>
		/// Overwrites this model in place from a contract entry, raising notifications for each
		/// changed field, whereas NewFromEntry builds a new model. Metadata and its
		/// SaveErrorInformation are read without checks, so the entry must carry both. The
		/// intelligent-team fields and timer alias are not copied. With markAsCommittedChanges, a
		/// round-tripped copy of the entry becomes the baseline for change tracking.
		/// </summary>
		public void CopyValuesFromEntry(iTimeKeepContracts.v3.TimeEntry theEntry, bool markAsCommittedChanges, bool newEntry = false)
		{
			if (theEntry == null)
				return;

			// With expansion off, assigning the ids only stores them and raises their
			// notifications; no constraint or list lookups run for them.
			CodeExpansionEnabled = false;
			this.SelectionId0 = theEntry.SelectionId0;
			this.SelectionId1 = theEntry.SelectionId1;
			this.SelectionId2 = theEntry.SelectionId2;
			this.SelectionId3 = theEntry.SelectionId3;
			this.SelectionId4 = theEntry.SelectionId4;
			this.SelectionId5 = theEntry.SelectionId5;
			this.SelectionId6 = theEntry.SelectionId6;
			this.SelectionId7 = theEntry.SelectionId7;
			this.SelectionId8 = theEntry.SelectionId8;
			this.SelectionId9 = theEntry.SelectionId9;
			// Set back to true unconditionally, so a model that had expansion off comes out with
			// it on.
			CodeExpansionEnabled = true;

			this.Billable = theEntry.Billable;

			this.CreatedOn = theEntry.Metadata.CreatedOn;

			// Names are lower-cased to match the lower-case keys the Is...Enabled properties test;
			// a null list stays null and then reads as empty.
			this.ReadOnlyFields = theEntry.Metadata.ReadOnlyFields?.Select(x => x.ToLower());

			this.SaveErrorInformationErrorCode = theEntry.Metadata.SaveErrorInformation.ErrorCode;
			this.SaveErrorInformationErrorDescription = theEntry.Metadata.SaveErrorInformation.ErrorDescription;
			this.SaveErrorInformationErrorLabel = theEntry.Metadata.SaveErrorInformation.ErrorLabel;

			this.StatusDate = theEntry.Metadata.StatusDate;

			this.SubscriptionId = theEntry.Metadata.SubscriptionId;

			this.VersionId = theEntry.Metadata.VersionId;

			this.OwnerUserId = theEntry.OwnerUserId;

			//this is used to version resolve description
			if (!newEntry)
				this.WorkDescription = theEntry.WorkDescription;

			//cant use timer starting time - will cause date conversion problems
			this.SetTimer(theEntry.Metadata.TimerAccumulatedMilliseconds, theEntry.Metadata.TimerStartingTime.ParseNullableUTCDateTime());

			// Set after the other fields, so the TimeEntryIdChangedMessage goes out once the
			// entry's other values are already in place.
			this.TimeEntryId = theEntry.TimeEntryId;

			Status = theEntry.GetTimeEntryStatus();

			//After Displaying data we need to reset this new MatterId for edit case
			//to make sure that we are ready to post for existing template or
			//not even on edited/saved time entries... this is 2 way like matter info
			MatterId = theEntry.MatterId;

			// A blank work date falls back to today's local date rather than keeping the current
			// one.
			if (!String.IsNullOrWhiteSpace(theEntry.WorkDate))
				this.WorkDateAsDate = iTimeKeepUtils.ParseDateOnlyString(theEntry.WorkDate);
			else
				this.WorkDateAsDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

			this.WorkHours = theEntry.WorkHours;
			FreeText0 = theEntry.FreeText0;
			FreeText1 = theEntry.FreeText1;
			FreeText2 = theEntry.FreeText2;
			FreeText3 = theEntry.FreeText3;
			FreeText4 = theEntry.FreeText4;

			// The current times are kept aside so they can be put back if the incoming entry has
			// none.
			var tempStartTime = this.StartTime;
			var tempEndTime = this.EndTime;
			//we have to convert to local time as time entry cache stores it to UTC time..
			//you cant use the metadata times because the local converter doesn't yield proper timezone results
			this.StartTime = theEntry.StartTime?.ToLocalTime();
			this.EndTime = theEntry.EndTime?.ToLocalTime();

			this.CategoryId = theEntry.CategoryId;

			//Hack to fix issue that the schedule view is getting invalid date time data from server - this happens when you switch back from day view back to schedule view- this causes crash on schedule view.
			if (tempStartTime != null && StartTime == null)
			{
				StartTime = tempStartTime;
			}
			if (tempEndTime != null && EndTime == null)
			{
				EndTime = tempEndTime;
			}

			// The baseline is a separate TimeEntry built by round-tripping through NewFromEntry
			// and ToEntry, so HasUncommittedChanges compares against the normalised form the model
			// itself would produce.
			if (markAsCommittedChanges)
				this.LatestCommittedChanges = TimeEntryModel.Clone(theEntry);
		}

		/// <summary>
		/// Loads server data as the new committed baseline, then fixes dependent state: it clears
		/// the save-as-draft choice for an entry that is neither Draft nor a timer, re-registers a
		/// running timer as the card manager's current timer, and asks views to refresh buttons and
		/// selections. With newEntry the locally typed description is kept.
		/// </summary>
		public void RefreshEntryWithNewDataAndNotify(iTimeKeepContracts.v3.TimeEntry newData, bool newEntry = false)
		{
			CopyValuesFromEntry(newData, true, newEntry);

			if ((this.Status == "Draft" || this.IsTimer) == false)
				this.ToBeSavedAsDraft = false;

			if (IsTimerRunning)
			{
				_timeCardManager.CurrentTimerId = TimeEntryId;
			}

			RequestRefreshTimerButtons();
			RequestRefreshSelections();
		}

		/// <summary>
		/// Builds a fresh model through the parameterless constructor, so its services come from
		/// Factory.Resolve. A null entry gives null; a missing Metadata, SaveErrorInformation or
		/// IntelligentTeamInfo throws. Unlike CopyValuesFromEntry, it copies the intelligent-team
		/// fields and timer alias but does not set LatestCommittedChanges.
		/// </summary>
		public static TimeEntryModel NewFromEntry(iTimeKeepContracts.v3.TimeEntry theEntry)
		{
			if (theEntry == null)
				return null;

			// The caller's entry is changed here: its read-only names are replaced by a
			// lower-cased list, which the model then shares.
			theEntry.Metadata.ReadOnlyFields =
				theEntry.Metadata.ReadOnlyFields?.Select(x => x.ToLower()).ToList();

			// Initializers run in order. CodeExpansionEnabled is false while the SelectionIds are set
			// and turned on after, and MatterId comes first so selection lookups use this matter.
			var theResult = new TimeEntryModel
			{
				MatterId = theEntry.MatterId,
				OwnerUserId = theEntry.OwnerUserId,
				CodeExpansionEnabled = false,
				SelectionId0 = theEntry.SelectionId0,
				SelectionId1 = theEntry.SelectionId1,
				SelectionId2 = theEntry.SelectionId2,
				SelectionId3 = theEntry.SelectionId3,
				SelectionId4 = theEntry.SelectionId4,
				SelectionId5 = theEntry.SelectionId5,
				SelectionId6 = theEntry.SelectionId6,
				SelectionId7 = theEntry.SelectionId7,
				SelectionId8 = theEntry.SelectionId8,
				SelectionId9 = theEntry.SelectionId9,
				Billable = theEntry.Billable,
				TimeEntryId = theEntry.TimeEntryId,

				WorkDescription = theEntry.WorkDescription,
				WorkHours = theEntry.WorkHours,
				StartTime = theEntry.StartTime?.ToLocalTime(),
				EndTime = theEntry.EndTime?.ToLocalTime(),

				CreatedOn = theEntry.Metadata.CreatedOn,
				ReadOnlyFields = theEntry.Metadata.ReadOnlyFields,

				Status = theEntry.GetTimeEntryStatus(),
				StatusDate = theEntry.Metadata.StatusDate,

				SaveErrorInformationErrorCode = theEntry.Metadata.SaveErrorInformation.ErrorCode,
				SaveErrorInformationErrorDescription = theEntry.Metadata.SaveErrorInformation.ErrorDescription,
				SaveErrorInformationErrorLabel = theEntry.Metadata.SaveErrorInformation.ErrorLabel,

				SubscriptionId = theEntry.Metadata.SubscriptionId,
				VersionId = theEntry.Metadata.VersionId,

				CreatedFromIntelligentTeams = theEntry.Metadata.IntelligentTeamInfo.CreatedThroughIntelligentTeam,
				UserCreatedIntelligentTeams = theEntry.Metadata.IntelligentTeamInfo.CreatedBy,

				_timerTemplateAlias = theEntry.TimerTemplateAlias,
				FreeText0 = theEntry.FreeText0,
				FreeText1 = theEntry.FreeText1,
				FreeText2 = theEntry.FreeText2,
				FreeText3 = theEntry.FreeText3,
				FreeText4 = theEntry.FreeText4,

				CategoryId = theEntry.CategoryId
			};
			theResult.CodeExpansionEnabled = true;

			// A blank work date keeps the constructor's default of today.
			if (!String.IsNullOrWhiteSpace(theEntry.WorkDate))
				theResult.WorkDateAsDate = theEntry.WorkDate.ParseDateOnlyString();

			// The timer is set last, from the banked milliseconds and the start string parsed as a
			// nullable UTC time.
			theResult.SetTimer(theEntry.Metadata.TimerAccumulatedMilliseconds, theEntry.Metadata.TimerStartingTime.ParseNullableUTCDateTime());

			return theResult;
		}

		/// <summary>
		/// Converts the model back to a contract entry: start and end go back to UTC, WorkDate is
		/// the formatted string, display labels come from the current selection lists, and status
		/// comes from GetTimeEntryModelStatus. Metadata and SaveErrorInformation on the new
		/// TimeEntry are written into without being created here, so its constructor has to supply
		/// them; IntelligentTeamInfo is created here.
		/// </summary>
		public static iTimeKeepContracts.v3.TimeEntry ToEntry(TimeEntryModel modelEntry)
		{
			var result = new iTimeKeepContracts.v3.TimeEntry()
			{
				MatterId = modelEntry.MatterId,
				OwnerUserId = modelEntry.OwnerUserId,
				SelectionId0 = modelEntry.SelectionId0,
				SelectionId1 = modelEntry.SelectionId1,
				SelectionId2 = modelEntry.SelectionId2,
				SelectionId3 = modelEntry.SelectionId3,
				SelectionId4 = modelEntry.SelectionId4,
				SelectionId5 = modelEntry.SelectionId5,
				SelectionId6 = modelEntry.SelectionId6,
				SelectionId7 = modelEntry.SelectionId7,
				SelectionId8 = modelEntry.SelectionId8,
				SelectionId9 = modelEntry.SelectionId9,

				SelectionId0_Display = modelEntry.SelectionLabel0,
				SelectionId1_Display = modelEntry.SelectionLabel1,
				SelectionId2_Display = modelEntry.SelectionLabel2,
				SelectionId3_Display = modelEntry.SelectionLabel3,
				SelectionId4_Display = modelEntry.SelectionLabel4,
				SelectionId5_Display = modelEntry.SelectionLabel5,
				SelectionId6_Display = modelEntry.SelectionLabel6,
				SelectionId7_Display = modelEntry.SelectionLabel7,
				SelectionId8_Display = modelEntry.SelectionLabel8,
				SelectionId9_Display = modelEntry.SelectionLabel9,

				Billable = modelEntry.Billable,
				TimeEntryId = modelEntry.TimeEntryId,

				WorkDate = modelEntry.WorkDate,

				WorkDescription = modelEntry.WorkDescription,
				WorkHours = modelEntry.WorkHours,
				StartTime = modelEntry.StartTime?.ToUniversalTime(),
				EndTime = modelEntry.EndTime?.ToUniversalTime()
			};
			result.Metadata.CreatedOn = modelEntry.CreatedOn;
			result.Metadata.ReadOnlyFields =
				modelEntry.ReadOnlyFields?.Select(x => x.ToLower()).ToList();
			result.Metadata.Status = modelEntry.GetTimeEntryModelStatus();

			result.Metadata.StatusDate = modelEntry.StatusDate;

			result.Metadata.SaveErrorInformation.ErrorCode = modelEntry.SaveErrorInformationErrorCode;
			result.Metadata.SaveErrorInformation.ErrorDescription = modelEntry.SaveErrorInformationErrorDescription;
			result.Metadata.SaveErrorInformation.ErrorLabel = modelEntry.SaveErrorInformationErrorLabel;

			result.Metadata.SubscriptionId = modelEntry.SubscriptionId;

			result.Metadata.TimerAccumulatedMilliseconds = modelEntry.TimerAccumulatedMilliseconds;
			// The start defaults to empty and is replaced by the formatted UTC start only while
			// the timer runs, so a paused timer goes out with an empty start.
			result.Metadata.TimerStartingTime = string.Empty;

			result.FreeText0 = modelEntry.FreeText0;
			result.FreeText1 = modelEntry.FreeText1;
			result.FreeText2 = modelEntry.FreeText2;
			result.FreeText3 = modelEntry.FreeText3;
			result.FreeText4 = modelEntry.FreeText4;

			if (modelEntry.TimerStartingTime != null)
				result.Metadata.TimerStartingTime = iTimeKeepUtils.FormatUTCDateTime(modelEntry.TimerStartingTime.Value);

			result.Metadata.VersionId = modelEntry.VersionId;
			result.Metadata.IntelligentTeamInfo = new iTimeKeepContracts.v3.IntelligentTeamInformation()
			{
				CreatedBy = modelEntry.UserCreatedIntelligentTeams,
				CreatedThroughIntelligentTeam = modelEntry.CreatedFromIntelligentTeams
			};

			result.TimerTemplateAlias = modelEntry.TimerTemplateAlias;
			result.CategoryId = modelEntry.CategoryId;

			return result;
		}

		/// <summary>
		/// Copies by round-tripping through the contract type, so anything ToEntry or NewFromEntry
		/// skips, such as LatestCommittedChanges, DisableTimer, selection state, CreatedFrom, the
		/// edit times or FeaturesUsed, is not carried to the copy.
		/// </summary>
		public static TimeEntryModel Clone(TimeEntryModel theEntry)
		{
			var theData = ToEntry(theEntry);
			var result = NewFromEntry(theData);
			return result;
		}

		/// <summary>
		/// The same round trip in the other direction: the copy comes out normalised by the model's
		/// setters (null ids and description become empty, "ITK_CRLF" becomes a newline), and the
		/// input's read-only names are lower-cased as NewFromEntry does.
		/// </summary>
		public static iTimeKeepContracts.v3.TimeEntry Clone(iTimeKeepContracts.v3.TimeEntry theEntry)
		{
			var theClonedModel = NewFromEntry(theEntry);
			var result = ToEntry(theClonedModel);
			return result;
		}

		/// <summary>
		/// Two timers count as equal when both start times and banked milliseconds differ by at
		/// most the precision; a null start counts as DateTime.MinValue, so a running timer and a
		/// paused one differ. Example with the default 10 ms: starts 8 ms apart with 1,000 vs 1,005
		/// ms banked gives true; starts 12 ms apart gives false.
		/// </summary>
		public static bool AreTimersEqualEnough(TimeEntryModel theEntry1, TimeEntryModel theEntry2, int precissionInMilliseconds = 10)
		{
			//a tick is 100 nano-seconds
			//1 second = 1000 miliseconds
			//thus 1 ms = 10,000 ticks
			//precissionInMilliseconds * 10,000 ticks = time accepted delta time
			var deltaTimeInTicks = (long)precissionInMilliseconds * 10000;
			if (Math.Abs(((theEntry1.TimerStartingTime ?? DateTime.MinValue) - (theEntry2.TimerStartingTime ?? DateTime.MinValue)).Ticks) > deltaTimeInTicks)
				return false;
			if (Math.Abs(theEntry1.TimerAccumulatedMilliseconds - theEntry2.TimerAccumulatedMilliseconds) > precissionInMilliseconds)
				return false;
			return true;
		}

		public bool ForceSave { get; set; }

		/// <summary>
		/// If the user is viewing an entry and a save occurs for that entry it must refresh the
		/// views with the latest data from server.
		/// </summary>
		public void RequestRefreshTimerButtons()
		{
			// Only raises notifications; ButtonsCapabilities is rebuilt from the model on the next
			// read.
			OnPropertyChanged("ButtonsCapabilities");
			OnPropertyChanged("IsPastTimer");
			OnPropertyChanged("IsTimer");
		}

		public void RequestRefreshSelections()
		{
			RefreshSelections?.Invoke();
		}

		#region LatestData
		//latest data from server
		public iTimeKeepContracts.v3.TimeEntry LatestCommittedChanges { get; set; }

		/// <summary>
		/// With no baseline the answer is false. Otherwise fields are compared one by one: hours
		/// are skipped in timer mode because they live in the timer fields, start and end are
		/// compared after converting the baseline to local time, and status, category, owner and
		/// timer values are not compared.
		/// </summary>
		public bool HasUncommittedChanges
		{
			get
			{
				if (this.LatestCommittedChanges == null)
					return false;

				if (this.MatterId != this.LatestCommittedChanges.MatterId)
					return true;
				if (this.WorkDate != this.LatestCommittedChanges.WorkDate)
					return true;
				if (this.WorkDescription != this.LatestCommittedChanges.WorkDescription)
					return true;
				if (!this.IsInTimerMode && this.WorkHours != this.LatestCommittedChanges.WorkHours)
					return true;
				if (this.SelectionId0 != this.LatestCommittedChanges.SelectionId0)
					return true;
				if (this.SelectionId1 != this.LatestCommittedChanges.SelectionId1)
					return true;
				if (this.SelectionId2 != this.LatestCommittedChanges.SelectionId2)
					return true;
				if (this.SelectionId3 != this.LatestCommittedChanges.SelectionId3)
					return true;
				if (this.SelectionId4 != this.LatestCommittedChanges.SelectionId4)
					return true;
				if (this.SelectionId5 != this.LatestCommittedChanges.SelectionId5)
					return true;
				if (this.SelectionId6 != this.LatestCommittedChanges.SelectionId6)
					return true;
				if (this.SelectionId7 != this.LatestCommittedChanges.SelectionId7)
					return true;
				if (this.SelectionId8 != this.LatestCommittedChanges.SelectionId8)
					return true;
				if (this.SelectionId9 != this.LatestCommittedChanges.SelectionId9)
					return true;
				if (this.Billable != this.LatestCommittedChanges.Billable)
					return true;
				if (this.TimerTemplateAlias != this.LatestCommittedChanges.TimerTemplateAlias)
					return true;
				if (this.FreeText0 != this.LatestCommittedChanges.FreeText0)
					return true;
				if (this.FreeText1 != this.LatestCommittedChanges.FreeText1)
					return true;
				if (this.FreeText2 != this.LatestCommittedChanges.FreeText2)
					return true;
				if (this.FreeText3 != this.LatestCommittedChanges.FreeText3)
					return true;
				if (this.FreeText4 != this.LatestCommittedChanges.FreeText4)
					return true;

				var startTime = this.StartTime;
				var startTimeLocal = this.LatestCommittedChanges.StartTime?.ToLocalTime();
				if (startTime != startTimeLocal)
					return true;

				var endTime = this.EndTime;
				var endTimeLocal = this.LatestCommittedChanges.EndTime?.ToLocalTime();
				if (endTime != endTimeLocal)
					return true;

				return false;
			}
		}

		/// <summary>
		/// Restores the editable fields from the baseline: matter, the date when the baseline has
		/// one, description, hours unless in timer mode, selections and Billable with expansion
		/// off, free texts, and local start and end. Status, timer, category, alias and ids are
		/// left as they are.
		/// </summary>
		public void RevertToCommittedChanges()
		{
			if (LatestCommittedChanges == null)
				return;

			// The matter is restored before the selections, and expansion is off during the id
			// assignments, so they run no constraint or list lookups.
			this.MatterId = this.LatestCommittedChanges.MatterId;
			if (!String.IsNullOrWhiteSpace(this.LatestCommittedChanges.WorkDate))
				this.WorkDateAsDate = this.LatestCommittedChanges.WorkDate.ParseDateOnlyString();

			this.WorkDescription = this.LatestCommittedChanges.WorkDescription;
			if (!this.IsInTimerMode)
				this.WorkHours = this.LatestCommittedChanges.WorkHours;

			CodeExpansionEnabled = false;
			this.SelectionId0 = this.LatestCommittedChanges.SelectionId0;
			this.SelectionId1 = this.LatestCommittedChanges.SelectionId1;
			this.SelectionId2 = this.LatestCommittedChanges.SelectionId2;
			this.SelectionId3 = this.LatestCommittedChanges.SelectionId3;
			this.SelectionId4 = this.LatestCommittedChanges.SelectionId4;
			this.SelectionId5 = this.LatestCommittedChanges.SelectionId5;
			this.SelectionId6 = this.LatestCommittedChanges.SelectionId6;
			this.SelectionId7 = this.LatestCommittedChanges.SelectionId7;
			this.SelectionId8 = this.LatestCommittedChanges.SelectionId8;
			this.SelectionId9 = this.LatestCommittedChanges.SelectionId9;
			this.Billable = this.LatestCommittedChanges.Billable;
			CodeExpansionEnabled = true;

			this.FreeText0 = this.LatestCommittedChanges.FreeText0;
			this.FreeText1 = this.LatestCommittedChanges.FreeText1;
			this.FreeText2 = this.LatestCommittedChanges.FreeText2;
			this.FreeText3 = this.LatestCommittedChanges.FreeText3;
			this.FreeText4 = this.LatestCommittedChanges.FreeText4;

			this.StartTime = this.LatestCommittedChanges.StartTime?.ToLocalTime();
			this.EndTime = this.LatestCommittedChanges.EndTime?.ToLocalTime();
		}
		#endregion



		#region Selection extensions
		/// <summary>
		/// Maps a slot's configured label to its index 0–9 using the current matter's constraints;
		/// the first matching slot wins, and a label no slot uses also returns 0.
		/// </summary>
		public int GetSelectionIndexSelectionLabel(string selectionLabel)
		{
			if (TheMatterConstraints.Selection0?.SelectionLabel == selectionLabel)
				return 0;
			if (TheMatterConstraints.Selection1?.SelectionLabel == selectionLabel)
				return 1;
			if (TheMatterConstraints.Selection2?.SelectionLabel == selectionLabel)
				return 2;
			if (TheMatterConstraints.Selection3?.SelectionLabel == selectionLabel)
				return 3;
			if (TheMatterConstraints.Selection4?.SelectionLabel == selectionLabel)
				return 4;
			if (TheMatterConstraints.Selection5?.SelectionLabel == selectionLabel)
				return 5;
			if (TheMatterConstraints.Selection6?.SelectionLabel == selectionLabel)
				return 6;
			if (TheMatterConstraints.Selection7?.SelectionLabel == selectionLabel)
				return 7;
			if (TheMatterConstraints.Selection8?.SelectionLabel == selectionLabel)
				return 8;
			if (TheMatterConstraints.Selection9?.SelectionLabel == selectionLabel)
				return 9;
			return 0;
		}

		/// <summary>
		/// Returns the id held in the first slot whose configured label matches, or empty when none
		/// does.
		/// </summary>
		public string GetSelectionIdBySelectionLabel(string selectionLabel)
		{
			if (TheMatterConstraints.Selection0?.SelectionLabel == selectionLabel)
				return SelectionId0;
			if (TheMatterConstraints.Selection1?.SelectionLabel == selectionLabel)
				return SelectionId1;
			if (TheMatterConstraints.Selection2?.SelectionLabel == selectionLabel)
				return SelectionId2;
			if (TheMatterConstraints.Selection3?.SelectionLabel == selectionLabel)
				return SelectionId3;
			if (TheMatterConstraints.Selection4?.SelectionLabel == selectionLabel)
				return SelectionId4;
			if (TheMatterConstraints.Selection5?.SelectionLabel == selectionLabel)
				return SelectionId5;
			if (TheMatterConstraints.Selection6?.SelectionLabel == selectionLabel)
				return SelectionId6;
			if (TheMatterConstraints.Selection7?.SelectionLabel == selectionLabel)
				return SelectionId7;
			if (TheMatterConstraints.Selection8?.SelectionLabel == selectionLabel)
				return SelectionId8;
			if (TheMatterConstraints.Selection9?.SelectionLabel == selectionLabel)
				return SelectionId9;
			return "";
		}

		/// <summary>
		/// Unlike the two lookups above it does not stop at the first match: every slot whose label
		/// matches receives the id, and each assignment may trigger code expansion.
		/// </summary>
		public void SetSelectionIdBySelectionLabel(string selectionLabel, string selectionId)
		{
			if (TheMatterConstraints.Selection0?.SelectionLabel == selectionLabel)
				SelectionId0 = selectionId;
			if (TheMatterConstraints.Selection1?.SelectionLabel == selectionLabel)
				SelectionId1 = selectionId;
			if (TheMatterConstraints.Selection2?.SelectionLabel == selectionLabel)
				SelectionId2 = selectionId;
			if (TheMatterConstraints.Selection3?.SelectionLabel == selectionLabel)
				SelectionId3 = selectionId;
			if (TheMatterConstraints.Selection4?.SelectionLabel == selectionLabel)
				SelectionId4 = selectionId;
			if (TheMatterConstraints.Selection5?.SelectionLabel == selectionLabel)
				SelectionId5 = selectionId;
			if (TheMatterConstraints.Selection6?.SelectionLabel == selectionLabel)
				SelectionId6 = selectionId;
			if (TheMatterConstraints.Selection7?.SelectionLabel == selectionLabel)
				SelectionId7 = selectionId;
			if (TheMatterConstraints.Selection8?.SelectionLabel == selectionLabel)
				SelectionId8 = selectionId;
			if (TheMatterConstraints.Selection9?.SelectionLabel == selectionLabel)
				SelectionId9 = selectionId;
		}

		/// <summary>
		/// Each field is enabled only while the entry is editable and its lower-case name is absent
		/// from ReadOnlyFields. These are computed on read, and no setter here raises their names.
		/// </summary>
		public bool IsMatterEnabled => this.IsEditable && (!ReadOnlyFields.Contains("matterid"));
		public bool IsSelectionId0Enabled => this.IsEditable && (!ReadOnlyFields.Contains("selectionid0"));
		public bool IsSelectionId1Enabled => this.IsEditable && (!ReadOnlyFields.Contains("selectionid1"));
		public bool IsSelectionId2Enabled => this.IsEditable && (!ReadOnlyFields.Contains("selectionid2"));
		public bool IsSelectionId3Enabled => this.IsEditable && (!ReadOnlyFields.Contains("selectionid3"));
		public bool IsSelectionId4Enabled => this.IsEditable && (!ReadOnlyFields.Contains("selectionid4"));
		public bool IsSelectionId5Enabled => this.IsEditable && (!ReadOnlyFields.Contains("selectionid5"));
		public bool IsSelectionId6Enabled => this.IsEditable && (!ReadOnlyFields.Contains("selectionid6"));
		public bool IsSelectionId7Enabled => this.IsEditable && (!ReadOnlyFields.Contains("selectionid7"));
		public bool IsSelectionId8Enabled => this.IsEditable && (!ReadOnlyFields.Contains("selectionid8"));
		public bool IsSelectionId9Enabled => this.IsEditable && (!ReadOnlyFields.Contains("selectionid9"));
		public bool IsWorkDateEnabled => this.IsEditable && (!ReadOnlyFields.Contains("workdate"));
		public bool IsWorkDescriptionEnabled => this.IsEditable && (!ReadOnlyFields.Contains("workdescription"));
		public bool IsWorkHoursEnabled => this.IsEditable && (!ReadOnlyFields.Contains("workhours"));
		#endregion

		#region Timer
		/// <summary>
		/// Callback for the one-second system tick started in RunTimer. Once the timer is no longer
		/// running it returns false and raises nothing; while running it re-raises the two
		/// elapsed-time properties and returns true.
		/// </summary>
		public bool TimerTick()
		{
			if (!this.IsTimerRunning)
				return false;
			
			//update the parking lot with timer tick events
			OnPropertyChanged("TotalTimerRunningTimeInMsFormatted");
			OnPropertyChanged("TotalTimerRunningTimeInMs");

			//return if still running
			return this.IsTimerRunning;
		}
		#endregion
		#endregion

		#region From TimeEntry+private+cs.txt
		#region SelectionIdNLabel

		/// <summary>
		/// Picks the ball colour by priority: a pending server operation (yellow) outranks errors
		/// (red), which outrank Draft (blue) and Final or FinalEditable (gray); any other status
		/// gives empty. Example: a Draft whose save failed with "BAD_CONNECTION" shows red, not
		/// blue.
		/// </summary>
		public string BallIconSource
		{
			get
			{
				if (this.HasServerOperationPending)
					return "Yellow";			//allTimeEntries.yellowball

				if (this.IsTimecardError)
					return "Red";				//allTimeEntries.redball

				if (this.Status == "Draft")
					return "Blue";				//allTimeEntries.blueball

				if (this.Status == "SaveError")
					return "Red";				//allTimeEntries.redball

				if (this.Status == "Final")
					return "Gray";				//allTimeEntries.blackball

				if (this.Status == "FinalEditable")
					return "Gray";				//allTimeEntries.blackball

				//green no longer being used

				return "";
			}
		}

		#endregion
		#endregion
	}
}
