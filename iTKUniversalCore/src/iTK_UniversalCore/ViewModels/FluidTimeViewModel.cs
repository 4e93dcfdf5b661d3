/*
 * Presents one time entry for editing as tappable tiles, and shows recommendation-engine
 * suggestions that match the text being typed. The tiles are wired to the base class's edit and
 * timer commands. A registered TextOwner supplies the text: TextChanged decides when to tell
 * TimecardRecommender the context changed, and CurrentSuggestions filters the recommender's cache
 * into tiles. Accepting a suggestion notifies the recommender and then applies the value through
 * the same overrides a manual pick uses. The matter, hours, date and code overrides record the
 * value's origin with the recommender. RefreshFluidAreas raises property changes so bound tile
 * lists are rebuilt. The recommender session runs from OnViewLoaded until OnViewClosing.
 */
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Splat;
using iTK_UniversalCore.Fluid;
using iTimeKeepContracts.v3.Recommend;
using Newtonsoft.Json;
using iTK_UniversalCore.Fluid.TimecardEngine;

namespace iTK_UniversalCore.ViewModels
{
    /// <summary>
    /// Implements TextObserver: RegisterTextOwner stores the text source and TextChanged receives
    /// its updates.
    /// </summary>
    public class FluidTimeViewModel : EditTimeViewModelBase, TextObserver
    {
        /// <summary>
        /// Completes at once without doing anything; tiles that must not respond to taps get this
        /// command.
        /// </summary>
        public AsyncCommand NOOPCommand { get; private set; }

        /// <summary>
        /// Suggestions are read from RecommendationCache on this instance. Its session is started
        /// in OnViewLoaded and ended in OnViewLoaded's counterpart OnViewClosing.
        /// </summary>
        public RecommendationEngineHelper_SERVER TimecardRecommender { get; set; } = new RecommendationEngineHelper_SERVER(null, null, null);




        private readonly IMessengerService _messengerService;

        public FluidTimeViewModel(
            TimeEntryModel theEntry,
            ILoadCoordinator loadCoordinator = null,
            IAlvatiaWebApiService alvatiaWebApiService = null,
            IPropertyService property = null,
            IAbbreviationsService abbreviationsService = null,
            IMatterService matterService = null,
            ITimeCardManager timeCardManager = null,
            IOCGService ocgService = null,
            IMessengerService messengerService = null) : base("EditTime", theEntry, loadCoordinator, alvatiaWebApiService, property, abbreviationsService, matterService, timeCardManager, ocgService)

        {
            // Used only by ShowAlertsHandler, to dismiss the keyboard.
            _messengerService = messengerService ?? Factory.Resolve<IMessengerService>();

            NOOPCommand = new AsyncCommand(() => { return Task.CompletedTask; }, "NOOPCommand", this);

            // The synchronized set holds the base edit and timer commands; ShowAlertsCommand and
            // NOOPCommand are not part of it.
            CommandMonitor.Synchronize_Single(new List<ICommandSync> {
              CancelCommand,
              SaveCommand,
              SelectMatterCommand,
              SelectWorkHoursCommand,
              SelectWorkDateCommand,
              SelectCodeCommand,
              StartTimerCommand,
              StopTimerCommand,
              NudgeTimerCommand,
              EndTimerCommand
            }, 0);

            // Tiles are built once here, so the date and hours tiles keep the command chosen from
            // IsEditable at construction even if editability changes later.
            MatterTile = new MatterFluidTile(CurrentTimeEntry) { Activate = SelectMatterCommand, Header = "matter" };
            MatterAlertsTile = new MatterAlertsFluidTile(CurrentTimeEntry) { Activate = ShowAlertsCommand, Header = "alerts" };
            DateTile = new WorkDateFluidTile(CurrentTimeEntry) { Activate = (CurrentTimeEntry.IsEditable) ? SelectWorkDateCommand : NOOPCommand, Header = "date" };
            HoursTile = new WorkHoursFluidTile(CurrentTimeEntry) { Activate = (CurrentTimeEntry.IsEditable) ? SelectWorkHoursCommand : NOOPCommand, Header = "hours" };
            TimerTile = new WorkHoursTimerFluidTile(CurrentTimeEntry) { Activate = NOOPCommand, Header = "time" };


        }



        public MatterFluidTile MatterTile { get; set; }
        public MatterAlertsFluidTile MatterAlertsTile { get; set; }

        public WorkDateFluidTile DateTile { get; set; }
        public WorkHoursFluidTile HoursTile { get; set; }
        public WorkHoursTimerFluidTile TimerTile { get; set; }

        /// <summary>
        /// Rebuilt on every enumeration from the timer flags, so it yields zero to four tiles;
        /// several can appear together, such as Pause and End. Resume reuses StartTimerCommand.
        /// </summary>
        public IEnumerable<FluidTile> WorkHourTiles
        {
            get
            {
                if (CurrentTimeEntry.CanStartTimer)
                {
                    yield return new CommandFluidTile("timer", "Start") { Activate = StartTimerCommand };
                }

                if (CurrentTimeEntry.CanStopTimer)
                {
                    yield return new CommandFluidTile("timer", "Pause") { Activate = StopTimerCommand };
                }

                if (CurrentTimeEntry.CanResumeTimer)
                {
                    yield return new CommandFluidTile("timer", "Resume") { Activate = StartTimerCommand };
                }

                if (CurrentTimeEntry.CanEndTimer)
                {
                    yield return new CommandFluidTile("timer", "End") { Activate = EndTimerCommand };
                }
            }
        }
        /// <summary>
        /// Yields one tile per enabled selection constraint, labelled with the lower-cased field
        /// label and showing the label of the item currently chosen for that field.
        /// </summary>
        public IEnumerable<FluidTile> CustomFields
        {
            get
            {
                var fields = SelectionListEnumerable.Enumerate(CurrentTimeEntry.TheMatterConstraints).Where(s => s.Enabled == true).ToList();

                foreach (var aSelection in fields)
                {
                    var FieldName = aSelection.SelectionLabel.ToLower();
                    var FieldValue = "";

                    // When no item list exists for the field, the value stays empty. When the list
                    // exists but no item matches the entry's selection id, FirstOrDefault gives
                    // null and the value is null.
                    var TheSelectedItem = GetSelectionListItems(aSelection.SelectionListId);

                    if (TheSelectedItem != null)
                    {
                        FieldValue = TheSelectedItem.AllItems.Where(i => i.SelectionId == CurrentTimeEntry.GetSelectionIdBySelectionLabel(aSelection.SelectionLabel)).FirstOrDefault()?.SelectionLabel;
                    }

                    // The tap passes the field's index as a string, "0" through "9", which selects
                    // the matching case in SelectCodeHandler. Each foreach iteration captures its
                    // own aSelection.
                    yield return new CommandFluidTile(FieldName, FieldValue) { Activate = new AsyncCommand(async () => { await SelectCodeHandler(CurrentTimeEntry.GetSelectionIndexSelectionLabel(aSelection.SelectionLabel).ToString()); }, "SelectCodeCommand", this) };
                }
            }
        }

        /// <summary>
        /// Yields nothing until a TextProvider is registered. A getter cannot await, so the current
        /// text is read by waiting on the task's Result.
        /// </summary>
        public IEnumerable<FluidTile> CurrentSuggestions
        {
            get
            {
                if (TextProvider != null)
                {
                    var text = TextProvider.RequestText().Result;

                    // Keeps cached suggestions that still fit the current text and are not
                    // obsolete, ordered by ascending Priority. Suggestions that convert to null
                    // are skipped.
                    foreach (var s in TimecardRecommender.RecommendationCache.Where((s) => TimecardRecommender.IsTextSuggestionStillValid(s.Value, text) && TimecardRecommender.IsSuggestionObsolete(s.Value) == false).OrderBy((s) => s.Value.Priority))
                    {
                        var tile = ConvertSuggestionToTile(s.Value);

                        if (tile != null)
                        {
                            yield return tile;
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Only "set" suggestions with a recognised part type, and "narrow" suggestions for a
        /// matter, become tiles. Every other combination falls through to return null and is not
        /// shown.
        /// </summary>
        private FluidTile ConvertSuggestionToTile(Suggestion suggestion)
        {
            switch (suggestion.Kind)
            {
                case "set":
                    switch (suggestion.PartType)
                    {
                        case "work_date":
                            // Value holds a date-only string; it is parsed and shown in the group
                            // date format.
                            return new SuggestionFluidTile(suggestion, iTimeKeepUtils.ParseDateOnlyString(suggestion.Value).ToGroupDateFormat(), () =>
                            {
                                return AcceptSuggestion(suggestion);
                            })
                            { Header = "date" };
                        case "work_hours":
                            //convert into tile
                            return new SuggestionFluidTile(suggestion, suggestion.Value, () =>
                            {
                                return AcceptSuggestion(suggestion);
                            })
                            { Header = "hours" };
                        case "matter":
                            //convert into tile
                            return new MatterSuggestionFluidTile(suggestion, _matterService.Matters.GetValueOrDefault(suggestion.Value), () =>
                            {
                                return AcceptSuggestion(suggestion);
                            })
                            { Header = "matter" };
                        default:
                            {
                                // Matches an enabled custom field whose lower-cased label equals
                                // PartType exactly, so PartType must already be lower case. Value
                                // is then a SelectionId, and it matches only entries whose IsItem
                                // is true.
                                var selField = SelectionListEnumerable.Enumerate(CurrentTimeEntry.TheMatterConstraints).Where(s => s.Enabled == true && s.SelectionLabel.ToLower() == suggestion.PartType).FirstOrDefault();

                                if (selField != null)
                                {
                                    var smSelItem = GetSelectionListItems(selField.SelectionListId)?.AllItems.Where((c) => c.IsItem== true && c.SelectionId == suggestion.Value).FirstOrDefault();

                                    if (smSelItem != null)
                                    {
                                        return new SuggestionFluidTile(suggestion, smSelItem.SelectionLabel, () =>
                                        {
                                            return AcceptSuggestion(suggestion);
                                        })
                                        { Header = suggestion.PartType };
                                    }
                                }
                            }
                            break;
                    }
                    // Reached when a "set" part type matched nothing, so the suggestion yields no
                    // tile.
                    break;

                case "narrow":
                    {
                        if (suggestion.PartType == "matter")
                        {
                            return new MatterSearchSuggestionFluidTile(suggestion, () =>
                            {
                                return AcceptMatterSearchSuggestion(suggestion);
                            })
                            { Header = "search" };
                        }
                    }
                    break;
            }

            return null;
        }


        /// <summary>
        /// Reports the acceptance to the recommender with the current text before applying the
        /// value. Applying it calls the overridden selection methods, so the origin is also
        /// recorded as if the user had set it.
        /// </summary>
        private async Task AcceptSuggestion(Suggestion suggestion)
        {
            TextInformation textInfo = await TextProvider.RequestText();

            await TimecardRecommender.AcceptSuggestion(suggestion, textInfo);

            switch (suggestion.Kind)
            {
                case "set":
                    switch (suggestion.PartType)
                    {
                        // Nothing is applied here for a matter. The recommender notification above
                        // is the only effect.
                        case "matter":
                            break;
                        case "work_date":
                            await WorkDateSelected(iTimeKeepUtils.ParseDateOnlyString(suggestion.Value));
                            break;
                        case "work_hours":
                            // The hours string is parsed as a decimal, for example "1.5" becomes
                            // 1.5. 0.0m is passed as the second argument.
                            await WorkHoursSelected(iTimeKeepUtils.DecimalFromGlobalString(suggestion.Value, 0.0m));
                            break;
                        default:
                            {
                                // Finds the global custom field whose trimmed, lower-cased label
                                // equals PartType. It is applied with usedSmartCodes false, so the
                                // SmartCodes feature is not registered.
                                var customField = iTimeKeep.Client.ViewModels.SettingsApp.Current().GlobalInfo.CustomFields.FirstOrDefault((s) => s.Label.ToLower().Trim() == suggestion.PartType);

                                if (customField != null)
                                {
                                    await CodeSelected(customField.FieldIndex, suggestion.Value, false);
                                }
                            }
                           break;
                    }
                    break;

            }
        }

        /// <summary>
        /// Picking the matter the entry already had before the search changes nothing.
        /// </summary>
        private async Task MatterSelectedAfterSuggestion(Suggestion suggestion, string selectedMatterId, TimeEntryModel originalTimeEntryValues)
        {
            if (originalTimeEntryValues.MatterId == selectedMatterId)
            {
                return;
            }

            // A JSON round-trip copies the suggestion, so changing Kind and Value below leaves the
            // original untouched.
            var interpretedSuggestion = JsonConvert.DeserializeObject<Suggestion>(JsonConvert.SerializeObject(suggestion));

            interpretedSuggestion.Kind = "set";
            interpretedSuggestion.Value = selectedMatterId;

            // The copy is sent as a "set" of the chosen matter, which in AcceptSuggestion only
            // notifies the recommender.
            await AcceptSuggestion(interpretedSuggestion);
        }
        /// <summary>
        /// The entry is cloned before navigating away, so the callback can compare the chosen
        /// matter with the one the entry had before.
        /// </summary>
        private async Task AcceptMatterSearchSuggestion(Suggestion suggestion)
        {
            var originalTimeEntryValues = TimeEntryModel.Clone(CurrentTimeEntry);

            string kewordText = "";

            // Keywords are joined with spaces and the trailing space is trimmed; for example,
            // ["smith", "lease"] becomes "smith lease".
            foreach (var k in suggestion.Keywords)
            {
                kewordText = kewordText + k + " ";
            }

            await ViewManager.PushView(new MatterSearchResultsViewModel(kewordText.Trim(), async (selectedMatterId) =>
            {
                await MatterSelectedAfterSuggestion(suggestion, selectedMatterId.TheMatter.MatterId, originalTimeEntryValues);
            }));



        }


        protected override async Task OnViewLoaded()
        {
            // The session gets whatever TextProvider is registered at this moment.
            await TimecardRecommender.StartSession(this, CurrentTimeEntry, TextProvider);

            // Snapshots the entry as it stands at load time as its latest committed state.
            CurrentTimeEntry.LatestCommittedChanges = TimeEntryModel.ToEntry(CurrentTimeEntry);


            if (!CurrentTimeEntry.NotAddedToServerYet)
            {
                // Only entries already on the server are refreshed; the refresh runs without being
                // awaited, so loading continues alongside it.
                RefreshTimeEntryDuringLoad().FireAndForgetWithLog();

                TrackCustomEvents.TimecardViewed(EventTracker, CurrentTimeEntry.Status);
            }

            // Constraints and selection lists must be loaded before the tiles are rebuilt below,
            // because CustomFields reads them.
            await EnsureMatterConstraintsAndSelectionsAreLoaded(!CurrentTimeEntry.NotAddedToServerYet);

            // Global information supplies the custom field labels used by AcceptSuggestion and
            // CodeSelected. It is loaded with a busy indicator, and a failed load shows an error
            // popup.
            if (!_loadCoordinator.IsLoaded(LoadCoordinator.LoadType.GlobalInformation))
            {
                RequestBusyIndicator(true, "Loading", -1);

                var result = await _loadCoordinator.EnsureLoadType(LoadCoordinator.LoadType.GlobalInformation, false);

                RequestBusyIndicator(false, "", -1);

                if (iTimeKeepUtils.IsError(result))
                {
                    await ModalFactory.PopupIfError(result, ViewManager);
                }
            }

            // Clears the busy indicator whether or not the load branch ran.
            RequestBusyIndicator(false, "", -1);


            // New entries may show a one-time training tip, if the helper says it should be shown.
            if (CurrentTimeEntry.NotAddedToServerYet)
            {
                var trainer = new TrainingMessageHelper("iTK.CustomMessages.PopupAddTimecard");

                if (trainer.ShouldShowTrainingMessage())
                {
                    await trainer.ShowTip(ViewManager);
                }

            }


            // Edit time is stamped in UTC.
            CurrentTimeEntry.LastEditStartTime = DateTime.UtcNow;

            // Rebuilds both tile areas now that the entry, its constraints and the global
            // information are loaded.
            RefreshFluidAreas();
        }

        protected override async Task<bool> OnViewClosing()
        {
            // The recommender session ends before the base decides whether the view may close, and
            // the base's result is returned.
            await TimecardRecommender.EndSession();

            return await base.OnViewClosing();
        }



        protected override async Task MatterSelected(SearcheableMatter selectedMatterId, TimeEntryModel originalTimeEntryValues, bool fromSuggestions = false, bool forceConstraintRefresh = false)
        {
            // Unlike the other selection overrides, the origin is recorded before the base call.
            // It is always user_set.
            await TimecardRecommender.RecordDataPartOrigin(new DataPartWithOrigin(new DataPart()
            {
                DataPartType = "matter"
            }, DataPartWithOrigin.Origin.user_set));

            await base.MatterSelected(selectedMatterId, originalTimeEntryValues, fromSuggestions, forceConstraintRefresh);

            // Only the data area is refreshed, because CustomFields depends on the constraints of
            // the new matter.
            RefreshFluidAreas(true, false);
        }

        protected override async Task WorkHoursSelected(decimal selectedValue)
        {
            await base.WorkHoursSelected(selectedValue);

            // The origin is read after the base applies the hours: 0 hours counts as default_set,
            // anything else as user_set.
            await TimecardRecommender.RecordDataPartOrigin(new DataPartWithOrigin(new DataPart()
            {
                DataPartType = "work_hours"
            }, (CurrentTimeEntry.WorkHours == 0) ? DataPartWithOrigin.Origin.default_set : DataPartWithOrigin.Origin.user_set));

            // Only the suggestions area is refreshed; the hour tiles are left as they are.
            RefreshFluidAreas(false, true);
        }

        /// <summary>
        /// Each timer change refreshes the data area so the Start, Pause, Resume and End tiles
        /// match the new timer flags.
        /// </summary>
        protected override async Task AddTimeEntryAndStartTimer()
        {
            await base.AddTimeEntryAndStartTimer();

            RefreshFluidAreas(true, false);
        }
        protected override async Task StartTimer()
        {
            await base.StartTimer();

            RefreshFluidAreas(true, false);
        }

        protected override async Task StopTimerHandler()
        {
            await base.StopTimerHandler();

            RefreshFluidAreas(true, false);
        }

        /// <summary>
        /// Records the date as user-set; no tile area is refreshed.
        /// </summary>
        protected override async Task WorkDateSelected(DateTime selectedValue)
        {
            await base.WorkDateSelected(selectedValue);

            await TimecardRecommender.RecordDataPartOrigin(new DataPartWithOrigin(new DataPart()
            {
                DataPartType = "work_date"
            }, DataPartWithOrigin.Origin.user_set));
        }
        protected override async Task ShowAlertsHandler()
        {
            // Sends a dismiss message on the "Keyboard_Action" token before the base shows the
            // alerts.
            _messengerService.Send(new KeyboardMessage() { Action = KeyboardMessageAction.Dismiss }, "Keyboard_Action");

            await base.ShowAlertsHandler();
        }

        /// <summary>
        /// Expands the word just before the caret, and only once a space follows it. For "see mtg "
        /// with the caret at 8, the word is "mtg". If the abbreviations map it to "meeting", the
        /// text becomes "see meeting " and the caret moves to 12.
        /// </summary>
        public ExpansionResults CheckExpandAbbreviations(string currentText, int caretPosition)
        {
            ExpansionResults result = new ExpansionResults();

            // Text shorter than 3 characters, or a caret before position 3, returns the result
            // unchanged.
            if (string.IsNullOrWhiteSpace(currentText) || currentText.Length < 3)
            {
                return result;
            }

            if (caretPosition < 3)
            {
                return result;
            }

            //make sure we are on a space   [__$
            if (currentText[caretPosition - 1] != ' ')
            {
                return result;
            }


            var useCaretPosition = caretPosition - 1;					                            //reset the caret postion so it is on the space to the left of the carret
            // LastIndexOf gives -1 when no earlier space exists, so the word then starts at index
            // 0.
            var lastSpace = currentText.LastIndexOf(" ", (useCaretPosition - 1)) + 1;               //find the last space before the caret position, remeber this spot
            var words = currentText.Substring(lastSpace, useCaretPosition - lastSpace).Trim().ToLower();    //get the word we are after   "   word$

            if (string.IsNullOrWhiteSpace(words))
            {
                return result;
            }

            string value = "";

            // The lookup key is lower-cased, so abbreviations match whatever case was typed.
            if (!_abbreviationsService.ExpandingAbbreviations.TryGetValue(words, out value) || string.IsNullOrWhiteSpace(value))
            {
                return result;
            }

            result.wasExpanded = true;

            // Removes as many characters as the trimmed word holds, starting at the word's first
            // character.
            result.expandedText = currentText.Remove(lastSpace, words.Length).Insert(lastSpace, value);

            result.caretPosition = lastSpace + value.Length + 1;       //move the carret to the end of the inserted chars plus one for space

            return result;
        }





        /// <summary>
        /// Sets up grouping by label and keyword with at most 5 keyword suggestions. It is seeded
        /// with keywords extracted from the current work description, with 5 as the count argument.
        /// </summary>
        private SmartSelectionNavigator CreateNavigator(SmartSelectionList selectionList)
        {
            var navigator = new SmartSelectionNavigator(selectionList);

            navigator.EnableGroupingByLabel = true; // true for client code selection; false for work description filtering
            navigator.EnableGroupingByKeyword = true;
            navigator.MaxKeywordSuggestions = 5;
            navigator.Initialize(KeywordManager.ExtractTextKeywords(CurrentTimeEntry.WorkDescription, 5));

            return navigator;
        }

        /// <summary>
        /// The SmartCodes feature is recorded only when the picker reports that smart codes were
        /// used.
        /// </summary>
        private void RegisterSmartCodeUsed(bool smartCodesUsed)
        {
            if (smartCodesUsed)
            {
                CurrentTimeEntry.RegisterFeatureUsed("SmartCodes");
            }
        }

        /// <summary>
        /// Strings "0" to "9" each open a picker built from the matching Selection constraint and
        /// TheSelectionListItems list. The callback passes the same index to CodeSelected. Any
        /// other string does nothing.
        /// </summary>
        protected override async Task SelectCodeHandler(string codeNumber)
        {
            switch (codeNumber)
            {
                case "0":
                    await ViewManager.PushView(new SelectCodeWithGroupingViewModel(CurrentTimeEntry.TheMatterConstraints.Selection0.SelectionLabel,
                        CreateNavigator(CurrentTimeEntry.TheSelectionListItems0),
                        async (selectionId, usedSmartCodes) => await CodeSelected(0, selectionId, usedSmartCodes), true));
                    break;

                case "1":
                    await ViewManager.PushView(new SelectCodeWithGroupingViewModel(CurrentTimeEntry.TheMatterConstraints.Selection1.SelectionLabel,
                        CreateNavigator(CurrentTimeEntry.TheSelectionListItems1),
                        async (selectionId, usedSmartCodes) => await CodeSelected(1, selectionId, usedSmartCodes), true));
                    break;

                case "2":
                    await ViewManager.PushView(new SelectCodeWithGroupingViewModel(CurrentTimeEntry.TheMatterConstraints.Selection2.SelectionLabel,
                        CreateNavigator(CurrentTimeEntry.TheSelectionListItems2),
                        async (selectionId, usedSmartCodes) => await CodeSelected(2, selectionId, usedSmartCodes), true));
                    break;

                case "3":
                    await ViewManager.PushView(new SelectCodeWithGroupingViewModel(CurrentTimeEntry.TheMatterConstraints.Selection3.SelectionLabel,
                        CreateNavigator(CurrentTimeEntry.TheSelectionListItems3),
                        async (selectionId, usedSmartCodes) => await CodeSelected(3, selectionId, usedSmartCodes), true));
                    break;

                case "4":
                    await ViewManager.PushView(new SelectCodeWithGroupingViewModel(CurrentTimeEntry.TheMatterConstraints.Selection4.SelectionLabel,
                        CreateNavigator(CurrentTimeEntry.TheSelectionListItems4),
                        async (selectionId, usedSmartCodes) => await CodeSelected(4, selectionId, usedSmartCodes), true));

                    break;

                case "5":
                    await ViewManager.PushView(new SelectCodeWithGroupingViewModel(CurrentTimeEntry.TheMatterConstraints.Selection5.SelectionLabel,
                        CreateNavigator(CurrentTimeEntry.TheSelectionListItems5),
                        async (selectionId, usedSmartCodes) => await CodeSelected(5, selectionId, usedSmartCodes), true));
                    break;

                case "6":
                    await ViewManager.PushView(new SelectCodeWithGroupingViewModel(CurrentTimeEntry.TheMatterConstraints.Selection6.SelectionLabel,
                        CreateNavigator(CurrentTimeEntry.TheSelectionListItems6),
                        async (selectionId, usedSmartCodes) => await CodeSelected(6, selectionId, usedSmartCodes), true));
                    break;

                case "7":
                    await ViewManager.PushView(new SelectCodeWithGroupingViewModel(CurrentTimeEntry.TheMatterConstraints.Selection7.SelectionLabel,
                        CreateNavigator(CurrentTimeEntry.TheSelectionListItems7),
                        async (selectionId, usedSmartCodes) => await CodeSelected(7, selectionId, usedSmartCodes), true));
                    break;

                case "8":
                    await ViewManager.PushView(new SelectCodeWithGroupingViewModel(CurrentTimeEntry.TheMatterConstraints.Selection8.SelectionLabel,
                        CreateNavigator(CurrentTimeEntry.TheSelectionListItems8),
                        async (selectionId, usedSmartCodes) => await CodeSelected(8, selectionId, usedSmartCodes), true));
                    break;

                case "9":
                    await ViewManager.PushView(new SelectCodeWithGroupingViewModel(CurrentTimeEntry.TheMatterConstraints.Selection9.SelectionLabel,
                        CreateNavigator(CurrentTimeEntry.TheSelectionListItems9),
                        async (selectionId, usedSmartCodes) => await CodeSelected(9, selectionId, usedSmartCodes), true));
                    break;
            }
        }
        private async Task CodeSelected(int codeNumber, string selectionId, bool usedSmartCodes)
        {
            RegisterSmartCodeUsed(usedSmartCodes);

            // The field label comes from the global custom fields by FieldIndex. When no label is
            // found, nothing is set, recorded or refreshed.
            var fieldLabel = iTimeKeep.Client.ViewModels.SettingsApp.Current().GlobalInfo.CustomFields.Where((f) => f.FieldIndex == codeNumber).FirstOrDefault()?.Label;

            if (!string.IsNullOrWhiteSpace(fieldLabel))
            {
                CurrentTimeEntry.SetSelectionIdBySelectionLabel(fieldLabel, selectionId);

                // An empty selectionId, which clears the field, is recorded as default_set; any
                // other id is recorded as user_set.
                await TimecardRecommender.RecordDataPartOrigin(new DataPartWithOrigin(new DataPart()
                {
                    DataPartType = fieldLabel
                }, string.IsNullOrWhiteSpace(selectionId) ? DataPartWithOrigin.Origin.default_set : DataPartWithOrigin.Origin.user_set));

                RefreshFluidAreas(true, true);
            }
        }

        /// <summary>
        /// Raising these notifications makes bindings enumerate the iterator properties again,
        /// which rebuilds their tiles. Both areas are refreshed by default.
        /// </summary>
        public void RefreshFluidAreas(bool dataArea = true, bool suggestionsArea = true)
        {
            if (dataArea)
            {
                OnPropertyChanged("WorkHourTiles");
                OnPropertyChanged("CustomFields");
            }

            if (suggestionsArea)
            {
                OnPropertyChanged("CurrentSuggestions");
            }
        }



        public TextOwner TextProvider { get; set; }

        /// <summary>
        /// Replaces any earlier owner. CurrentSuggestions and AcceptSuggestion both read the
        /// current text through this owner.
        /// </summary>
        public void RegisterTextOwner(TextOwner owner)
        {
            TextProvider = owner;
        }
        
        /// <summary>
        /// When forceUpdateDescription is set, the text is copied into WorkDescription before any
        /// check, even if the context change is then skipped.
        /// </summary>
        public async Task TextChanged(TextInformation latest, bool forceContextChange, bool forceUpdateDescription)
        {
            if (forceUpdateDescription == true)
            {
                CurrentTimeEntry.WorkDescription = latest.Text;
            }

            // Without forceContextChange, the recommender is told only when the text has at least
            // 3 characters, the caret is at 3 or later, and the character before the caret is a
            // space. The last word must also not be an ignore word.
            if (forceContextChange == false)
            {
                if (string.IsNullOrWhiteSpace(latest.Text) || latest.Text.Length < 3)
                {
                    return;
                }

                if (latest.CaretPosition < 3)
                {
                    return;
                }

                //only care about a followed by a space
                if (latest.Text[latest.CaretPosition - 1] != ' ')
                {
                    return;
                }

                // Takes the last token of the whole text, split on space, comma, period and
                // semicolon, whatever the caret position. For "call with client " that token is
                // "client".
                var w = latest.Text.Split(" ,.;".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).LastOrDefault();

                if (string.IsNullOrWhiteSpace(w))
                {
                    return;
                }

                if (TimecardRecommender.IsIgnoreWord(w) == true)
                {
                    return;
                }
            }

            await TimecardRecommender.ContextChanged(latest);
        }

        public async Task FullHandsFree(string text)
        {
            // Uses its own recommender instance, started in hands-free mode, rather than
            // TimecardRecommender.
            var rec = new RecommendationEngineHelper_SERVER(null, null, null);

            await rec.HANDS_FREE_StartSession(this, CurrentTimeEntry, TextProvider);

            var timeCheer = new HandsFreeEngine_ClientSide_v1(rec);

            // The engine builds an entry from the text. Its matter, date, hours, description, ten
            // selection ids, draft flag and status are copied onto CurrentTimeEntry. No origins
            // are recorded and no tile area is refreshed.
            var e = await timeCheer.AddTimecardFromText(text);

            {

                CurrentTimeEntry.MatterId = e.MatterId;

                CurrentTimeEntry.WorkDateAsDate = e.WorkDateAsDate;

                CurrentTimeEntry.WorkHours = e.WorkHours;



                CurrentTimeEntry.WorkDescription = e.WorkDescription;

                CurrentTimeEntry.SelectionId0 = e.SelectionId0;
                CurrentTimeEntry.SelectionId1 = e.SelectionId1;
                CurrentTimeEntry.SelectionId2 = e.SelectionId2;
                CurrentTimeEntry.SelectionId3 = e.SelectionId3;
                CurrentTimeEntry.SelectionId4 = e.SelectionId4;
                CurrentTimeEntry.SelectionId5 = e.SelectionId5;
                CurrentTimeEntry.SelectionId6 = e.SelectionId6;
                CurrentTimeEntry.SelectionId7 = e.SelectionId7;
                CurrentTimeEntry.SelectionId8 = e.SelectionId8;
                CurrentTimeEntry.SelectionId9 = e.SelectionId9;

                CurrentTimeEntry.ToBeSavedAsDraft = e.ToBeSavedAsDraft;
                CurrentTimeEntry.Status = e.Status;
            }
        }

        /// <summary>
        /// Only delegates to the base.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
