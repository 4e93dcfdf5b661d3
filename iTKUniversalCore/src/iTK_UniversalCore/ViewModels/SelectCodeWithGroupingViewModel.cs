/*
 * Lets the user pick a code from a navigator that can nest codes inside groups, with a text filter
 * over the codes at the current level. Tapping a group zooms into it and marks the choice as one
 * made with smart codes. Going back zooms out one level before leaving the view. Picking a leaf
 * code, or clearing when allowed, pops the view and then hands the chosen id and the smart-code
 * flag to the caller's callback. Any change to the filter or to the group level raises
 * notifications for the filtered list and for the empty-result flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;

namespace iTK_UniversalCore.ViewModels
{
    public class SelectCodeWithGroupingViewModel : ViewModelBase
    {
        public delegate void SetSelection(string selectionId, bool smartCodesUsed);
        private SetSelection _callWhenItemSelected;
        private readonly ITelemetry _telemetry;

        private SmartSelectionNavigator Navigator;

        /// <summary>
        /// elementSelected defaults to an empty string and is passed to the navigator as the
        /// initial selection.
        /// </summary>
        public SelectCodeWithGroupingViewModel(string selectionLabel, 
            SmartSelectionNavigator navigator, 
            SetSelection callWhenItemSelected, 
            bool canClearSelection, 
            string elementSelected = "",
            ITelemetry telemetry = null)
            : base("SelectCode")
        {
            SelectCodeCommand = new AsyncCommand<SmartCode>(SelectCodeHandler, "SelectCodeCommand", this, true);
            ClearCommand = new AsyncCommand(ClearHandler, "ClearCommand", this, true);

            FilterText = "";

            _callWhenItemSelected = callWhenItemSelected;
            SelectionLabel = selectionLabel;
            Navigator = navigator;
            Navigator.SetSelection(elementSelected);
            CanClearSelection = canClearSelection;
            UsedSmartCodes = false;

            _telemetry = telemetry ?? Factory.Resolve<ITelemetry>();
        }

        public AsyncCommand<SmartCode> SelectCodeCommand { get; private set; }
        public AsyncCommand ClearCommand { get; private set; }

        /// <summary>
        /// Re-evaluated on every read, against the codes at the navigator's current group level.
        /// </summary>
        public IEnumerable<SmartCode> FilteredSelectionItems
        {
            get
            {
                return Navigator.GetCodes().Where(s => s.EffectiveContent_Filter.Contains(this.FilterText));
            }
        }

        public bool UsedSmartCodes { get; set; }

        public string SelectionLabel { get; private set; }

        private string _filterText = string.Empty;
        public string FilterText
        {
            get
            {
                return _filterText;
            }
            set
            {
                // Stores the value lower-cased. For example, setting "ABC" stores "abc". A null
                // old or new value resets the filter to empty instead.
                if ((_filterText != null) && (value != null))
                {
                    if (_filterText.ToLower() != value)
                    {
                        _filterText = value.ToLower();
                    }
                }
                else
                {
                    _filterText = string.Empty;
                }
                // Notifications are raised on every assignment, even when the stored text did not
                // change.
                OnPropertyChanged("FilterText");
                RaiseFilterProperties();
            }
        }

        public bool CanClearSelection { get; set; }

        public bool NoItemsMeetFilterCriteria
        {
            get
            {
                // A blank filter never counts as matching nothing, so the no-results state appears
                // only while the user is actually filtering.
                if(string.IsNullOrWhiteSpace(FilterText))
                {
                    return false;
                }
                return !Navigator.GetCodes().Any(s => s.EffectiveContent_Filter.Contains(this.FilterText));
            }
        }

        private async Task SelectCodeHandler(SmartCode theCode)
        {
            if (theCode == null)
            {
                return;
            }

            // A group is not a final choice. The navigator descends into it, and UsedSmartCodes
            // stays true for the rest of this view's life, even after zooming out.
            if (theCode is SmartCodeGroup)
            {
                this.UsedSmartCodes = true;
                this.Navigator.ZoomIn((SmartCodeGroup)theCode);
                this.RaiseFilterProperties();
                return;
            }

            await PerformSelection(theCode.SelectionId);
		}

        /// <summary>
        /// Back first walks up one group level at a time. The view is left only at the top level,
        /// where CurrentGroup is null.
        /// </summary>
        protected override async Task BackHandler()
        {
            if (Navigator.CurrentGroup != null)
            {
                Navigator.ZoomOut();
                RaiseFilterProperties();
                return;
            }

            await base.BackHandler();
        }

		/// <summary>
		/// The view is popped before the callback runs, so the caller acts with this view already
		/// gone. Telemetry is recorded only when a group was opened.
		/// </summary>
		private async Task PerformSelection(string selectionId)
        {
            if(UsedSmartCodes)
            {
                TrackCustomEvents.SmartCodesUsed(_telemetry);
            }

            await ViewManager.PopView(this);
            _callWhenItemSelected.Invoke(selectionId, UsedSmartCodes);
        }

        private async Task ClearHandler()
        {
            if (!CanClearSelection)
            {
                return;
            }

            // An empty selection id signals to the caller that the selection was cleared.
            await this.PerformSelection(string.Empty);
        }

        /// <summary>
        /// Both properties are derived from the filter and the current group, so they must be
        /// refreshed together after either one changes.
        /// </summary>
        private void RaiseFilterProperties()
        {
            this.OnPropertyChanged("FilteredSelectionItems");
            this.OnPropertyChanged("NoItemsMeetFilterCriteria");
        }
    }
}
