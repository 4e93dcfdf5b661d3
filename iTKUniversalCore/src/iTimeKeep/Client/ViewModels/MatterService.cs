/*
 * Keeps in-memory caches of matters, matter constraints and selection lists, and fetches missing
 * entries through the web API service. It also checks time entries against those constraints and
 * fills in their selection codes. LoadMatterConstraintsAndSelectionListsAsync is the one loader
 * for constraints and lists. It normalizes what it fetches, and the validation and defaulting
 * paths call it first and then read back from the caches. A linked list of suggested matter ids
 * keeps suggestion order, with the most recently chosen id at the front. Temporary matters are
 * created, renamed and deleted through a caller-supplied sync manager and mirrored into the
 * Matters cache. Clear empties the four stores together.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Client.Services;
using iTimeKeep.Core;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels
{
    /// <summary>
    /// Single owner of the matter-related caches. Its callers read Matters, MatterConstraints and
    /// SmartSelectionLists directly, and validation results depend on what has been loaded into
    /// them first.
    /// </summary>
    public class MatterService : IMatterService
    {
        private readonly IPropertyService _propertyService;
        private readonly IConnectivityService _connectivityService;
        private readonly IAlvatiaWebApiService _alvatiaWebApiService;
        private readonly ITelemetry _telemetry;
        /// <summary>
        /// Ordered suggestion ids. InitializeMatterSuggestions refills it in server order,
        /// SetTopMatterSuggestion moves one id to the front, and DeleteTemporaryMatter removes one.
        /// An id here may have no matching entry in Matters, so readers look each one up.
        /// </summary>
        private readonly LinkedList<string> _suggestedMatterIds = new LinkedList<string>();

        /// <summary>
        /// Matters keyed by MatterId. They come from AddMatterRange, InitializeMatterSuggestions
        /// and AddTemporaryMatter.
        /// </summary>
        public CustomConcurrentDictionary<string, iTimeKeepContracts.v3.Matter> Matters { get; } =
            new CustomConcurrentDictionary<string, iTimeKeepContracts.v3.Matter>();

        /// <summary>
        /// Constraints keyed by matter id. An entry is added only after
        /// LoadMatterConstraintsAndSelectionListsAsync has cleared contradictory increment flags
        /// and filled blank date bounds.
        /// </summary>
        public CustomConcurrentDictionary<string, iTimeKeepContracts.v3.MatterConstraints> MatterConstraints { get; }
            = new CustomConcurrentDictionary<string, iTimeKeepContracts.v3.MatterConstraints>();

        /// <summary>
        /// Selection lists keyed by SelectionListId. Only lists returned with at least one item are
        /// stored, so a missing key can mean either "not fetched yet" or "came back empty".
        /// </summary>
        public CustomConcurrentDictionary<string, SmartSelectionList> SmartSelectionLists { get; } =
            new CustomConcurrentDictionary<string, SmartSelectionList>();

        /// <summary>
        /// Each dependency left null is resolved from Factory, so a caller may supply any subset of
        /// its own implementations.
        /// </summary>
        public MatterService(
            IAlvatiaWebApiService alvatiaWebApiService = null,
            ITelemetry telemetry = null,
            IConnectivityService connectivityService = null,
            IPropertyService propertyService = null
        )
        {
            _propertyService = propertyService ?? Factory.Resolve<IPropertyService>();
            _connectivityService = connectivityService ?? Factory.Resolve<IConnectivityService>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
            _telemetry = telemetry ?? Factory.Resolve<ITelemetry>();
        }

        /// <summary>
        /// AddOrUpdate replaces an existing entry with the same MatterId. If the input holds the
        /// same id twice, the later matter is the one kept.
        /// </summary>
        public void AddMatterRange(IEnumerable<iTimeKeepContracts.v3.Matter> matters)
        {
            foreach (var matter in matters)
                Matters.AddOrUpdate(matter.MatterId, matter);
        }

        /// <summary>
        /// Builds a fully permissive constraint set. It allows the whole date range, zero and
        /// negative hours, and no increment rounding, and caps the description at 1000 characters.
        /// </summary>
        private iTimeKeepContracts.v3.MatterConstraints GetTemporaryMatterConstraints()
        {
            return new iTimeKeepContracts.v3.MatterConstraints
            {
                AllowFutureWorkDates = true,
                MinimumAllowedWorkDate = ElvaVik.iTimeKeep.SDK.v3.Utils.FormatDateOnly(DateTime.MinValue),
                MaximumAllowedWorkDate = ElvaVik.iTimeKeep.SDK.v3.Utils.FormatDateOnly(DateTime.MaxValue),
                AllowNegativeWorkHours = true,
                AllowZeroWorkHours = true,
                Force4thsOfHour = false,
                Force10thsOfHour = false,
                DescriptionMaxLength = 1000
            };
        }

        /// <summary>
        /// Ensures constraints for one matter and every enabled selection list they need are
        /// cached. On success, Response is true only if something had to be fetched. Every early
        /// return, including the offline case with nothing cached, sets Response to true; only the
        /// offline case pairs that with an OK status.
        /// </summary>
        public async Task<iTimeKeepContracts.v3.ServiceResponse<bool>> LoadMatterConstraintsAndSelectionListsAsync(
            string matterId)
        {
            // Set to true as soon as either the constraints or any selection list has to come from
            // the server. It becomes the Response of the final OK result.
            var cacheMiss = false;
            // A cached entry skips the whole constraints fetch, but the selection-list step below
            // still runs. This way lists missing from the cache are fetched even on a constraint
            // cache hit.
            var theMatterConstraints = MatterConstraints.GetValueOrDefault(matterId, null);

            if (theMatterConstraints == null)
            {
                // Offline with no cached constraints, the method reports OK without loading
                // anything. Callers then find no constraints, and the validators treat that as
                // nothing to check.
                if (!_connectivityService.HasInternet())
                    return new iTimeKeepContracts.v3.ServiceResponse<bool>
                    {
                        Status = ElvaVik.iTimeKeep.WebServices.Utils.CreateOKResponse(),
                        Response = true
                    };

                // Load Matter Constraints
                cacheMiss = true;
                // The id list has exactly one element, so exactly one constraints object is
                // expected back.
                var matterConstraintsResponse = await _alvatiaWebApiService.GetMatterConstraints(new List<string>
                    {matterId});
                // An API error status is passed through unchanged, so callers see the server's own
                // failure.
                if (iTimeKeepUtils.IsError(matterConstraintsResponse.Status))
                    return new iTimeKeepContracts.v3.ServiceResponse<bool>
                    {
                        Status = matterConstraintsResponse.Status,
                        Response = true
                    };


                // Set the matter constraints
                if (matterConstraintsResponse.Response.Count() != 1)
                    return new iTimeKeepContracts.v3.ServiceResponse<bool>
                    {
                        Status = ElvaVik.iTimeKeep.WebServices.Utils.CreateError(
                            "FAILED",
                            "Could not retrieve matter constraints",
                            "We were not able to locate the matter constraints, please try again."
                        ),
                        Response = true
                    };

                // After the count check exactly one item exists. FirstOrDefault still yields null
                // if that item's MatterId differs from the one requested; then nothing is cached
                // and the later steps run with null constraints.
                theMatterConstraints = matterConstraintsResponse.Response.FirstOrDefault(c => c.MatterId == matterId);

                // Normalization happens here, before caching, so every constraints object stored
                // by this method has consistent flags and non-blank date bounds.
                if (theMatterConstraints != null)
                {
                    // Null and Empty Checks - make things seem reasonable when they are not defined
                    if (theMatterConstraints.Force10thsOfHour && theMatterConstraints.Force4thsOfHour)
                    {
                        // Requiring both tenth-hour and quarter-hour increments is contradictory,
                        // so both are dropped. With both flags cleared, ValidateWorkHours applies
                        // neither increment rule.
                        theMatterConstraints.Force10thsOfHour = false;
                        theMatterConstraints.Force4thsOfHour = false;
                    }
                    
                    // A blank minimum becomes the formatted DateTime.MinValue. This gives
                    // ValidateWorkDate a parseable lower bound that no real date falls below.
                    if (string.IsNullOrWhiteSpace(theMatterConstraints.MinimumAllowedWorkDate))
                        theMatterConstraints.MinimumAllowedWorkDate =
                            ElvaVik.iTimeKeep.SDK.v3.Utils.FormatDateOnly(DateTime.MinValue);
                    // A blank maximum likewise becomes the formatted DateTime.MaxValue, an upper
                    // bound no real date exceeds.
                    if (string.IsNullOrWhiteSpace(theMatterConstraints.MaximumAllowedWorkDate))
                        theMatterConstraints.MaximumAllowedWorkDate =
                            ElvaVik.iTimeKeep.SDK.v3.Utils.FormatDateOnly(DateTime.MaxValue);

                    // Cached only in this branch, so a null result from the lookup above is never
                    // stored and will be requested again on the next call.
                    MatterConstraints.AddOrUpdate(matterId, theMatterConstraints);
                }
            }

            // Load Selection Lists
            var requiredSelectionLists = SelectionListEnumerable.Enumerate(theMatterConstraints)
                .Where(s => s.Enabled).Select(s => s.SelectionListId).Distinct().ToList();
            // Only list ids not already cached are requested. If every required list is cached, no
            // API call is made and cacheMiss keeps its earlier value.
            var selectionListsToFetch = new List<string>();
            foreach (var theSelectionListId in requiredSelectionLists)
                if (!SmartSelectionLists.ContainsKey(theSelectionListId))
                    selectionListsToFetch.Add(theSelectionListId);

            // This guard skips the network call entirely when the list of ids to fetch is empty.
            if (selectionListsToFetch.Count > 0)
            {
                cacheMiss = true;
                // One batched request covers all missing lists.
                var selectionListResponses = await _alvatiaWebApiService.GetSelectionListsItems(
                    selectionListsToFetch);
                // A list fetch error is returned before any list is cached or any slot is changed,
                // so the constraints stay as they were.
                if (iTimeKeepUtils.IsError(selectionListResponses.Status))
                    return new iTimeKeepContracts.v3.ServiceResponse<bool>
                    {
                        Status = selectionListResponses.Status,
                        Response = true
                    };

                // A list with items is cached and wrapped in a SmartSelectionList. A list with no
                // items is not cached; instead every constraint slot that refers to it is
                // disabled, so validation and defaulting skip those slots.
                foreach (var selectionList in selectionListResponses.Response)
                    if (selectionList.SelectionItems.IsNotNullOrEmpty())
                    {
                        // This is a valid list
                        SmartSelectionLists.AddOrUpdate(selectionList.SelectionListId,
                            new SmartSelectionList(selectionList));
                    }
                    else
                    {
                        // This is not a valid list - Disable it in the matter constraints logic
                        if (theMatterConstraints != null)
                        {
                            // All ten slots are compared because several slots may name the same
                            // list id, and each of them has to be disabled.
                            if (theMatterConstraints.Selection0.SelectionListId == selectionList.SelectionListId)
                                theMatterConstraints.Selection0.Enabled = false;
                            if (theMatterConstraints.Selection1.SelectionListId == selectionList.SelectionListId)
                                theMatterConstraints.Selection1.Enabled = false;
                            if (theMatterConstraints.Selection2.SelectionListId == selectionList.SelectionListId)
                                theMatterConstraints.Selection2.Enabled = false;
                            if (theMatterConstraints.Selection3.SelectionListId == selectionList.SelectionListId)
                                theMatterConstraints.Selection3.Enabled = false;
                            if (theMatterConstraints.Selection4.SelectionListId == selectionList.SelectionListId)
                                theMatterConstraints.Selection4.Enabled = false;
                            if (theMatterConstraints.Selection5.SelectionListId == selectionList.SelectionListId)
                                theMatterConstraints.Selection5.Enabled = false;
                            if (theMatterConstraints.Selection6.SelectionListId == selectionList.SelectionListId)
                                theMatterConstraints.Selection6.Enabled = false;
                            if (theMatterConstraints.Selection7.SelectionListId == selectionList.SelectionListId)
                                theMatterConstraints.Selection7.Enabled = false;
                            if (theMatterConstraints.Selection8.SelectionListId == selectionList.SelectionListId)
                                theMatterConstraints.Selection8.Enabled = false;
                            if (theMatterConstraints.Selection9.SelectionListId == selectionList.SelectionListId)
                                theMatterConstraints.Selection9.Enabled = false;
                        }
                    }
            }

            // Null and Empty Defaults Make No Sense
            foreach (var aSelection in SelectionListEnumerable.Enumerate(theMatterConstraints).Where(l =>
                l.Enabled && !string.IsNullOrWhiteSpace(l.DefaultSelectionId)))
            {
                // Defaults are checked only against lists that are cached. If the list is absent,
                // the default is left as it is.
                var theList = SmartSelectionLists.GetValueOrDefault(aSelection.SelectionListId, null);
                // A default id missing from its list is blanked. For example, a default of "X" for
                // a list holding only "A" and "B" becomes "", so DetermineInitialSelectionValue
                // never proposes it.
                if (theList != null && theList.AllItems.FirstOrDefault(i => i.SelectionId == aSelection.DefaultSelectionId) == null)
                    aSelection.DefaultSelectionId = "";
            }

            // Reaching this point means every fetch succeeded or was unnecessary. Response tells
            // the caller whether any server data was loaded.
            return new iTimeKeepContracts.v3.ServiceResponse<bool>
            {
                Status = ElvaVik.iTimeKeep.WebServices.Utils.CreateOKResponse(),
                Response = cacheMiss
            };
        }

        /// <summary>
        /// Runs the checks in a fixed order and returns the first failure, or OK if none fails. The
        /// order is: matter present, not temporary, constraints loaded, timer state, work date,
        /// work hours, selection codes, description. Each helper returns true when it has put an
        /// error in its out parameter. Without constraints, only the matter, temporary-matter,
        /// timer-from-draft and 24-hour checks can fail.
        /// </summary>
        public async Task<iTimeKeepContracts.v3.GenericError> ValidateTimeEntryMatterConstraints(
            TimeEntryModel theTimeEntry, bool validateFromDraft = false, bool fromTimer = false)
        {
            // If there is no matter selected - then there is nothing we can validate at this time
            if (ValidateMatter(theTimeEntry, out var validateMatterError)) return validateMatterError;
            // Disallow Temp Matters
            if (ValidateTemporaryMatter(theTimeEntry, out var temporaryMatterError)) return temporaryMatterError;

            // Ensure that the Matter Constraints are up to date
            var loadMatterConstraintsResult =
                await LoadMatterConstraintsAndSelectionListsAsync(theTimeEntry.MatterId);
            // A failed load stops validation and returns the load status itself as the error.
            if (iTimeKeepUtils.IsError(loadMatterConstraintsResult.Status)) return loadMatterConstraintsResult.Status;

            // The constraints can still be null here, for example when offline or when the server
            // returned another matter's constraints. The checks below each handle null.
            var theMatterConstraints = MatterConstraints.GetValueOrDefault(theTimeEntry.MatterId, null);

            // Timer Stuff
            if (ValidateTimer(theTimeEntry, validateFromDraft, fromTimer, theMatterConstraints, out var timerError))
                return timerError;

            // Validate Work Date
            if (ValidateWorkDate(theTimeEntry, theMatterConstraints, out var workDateError)) return workDateError;

            // Validate Work Hours
            if (ValidateWorkHours(theTimeEntry, theMatterConstraints, out var workHoursError)) return workHoursError;
            
            // Validate Selection Codes
            if (ValidateSelectionCodes(theTimeEntry, theMatterConstraints, out var selectionCodeError))
                return selectionCodeError;

            // Validate Description
            if (ValidateDescription(theTimeEntry, theMatterConstraints, out var descriptionError))
                return descriptionError;

            return ElvaVik.iTimeKeep.WebServices.Utils.CreateOKResponse();
        }

        /// <summary>
        /// Chooses which timer rule applies. fromTimer skips timer checks altogether,
        /// validateFromDraft selects the draft rule, and otherwise the constraint-based rule runs.
        /// It returns true only when the chosen rule fails.
        /// </summary>
        private static bool ValidateTimer(TimeEntryModel theTimeEntry, bool validateFromDraft, bool fromTimer,
            iTimeKeepContracts.v3.MatterConstraints theMatterConstraints,
            out iTimeKeepContracts.v3.GenericError error)
        {
            error = ElvaVik.iTimeKeep.WebServices.Utils.CreateOKResponse();
            if (fromTimer) return false;
            
            if (validateFromDraft)
            {
                if (ValidateTimerFromDraft(theTimeEntry, theMatterConstraints, out var timerFromDraftError))
                {
                    error = timerFromDraftError;
                    return true;
                }
            }
            else
            {
                if (ValidateTimer(theTimeEntry, theMatterConstraints, out var timerError))
                {
                    error = timerError;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Without constraints, the description is not checked. Otherwise it fails when it is blank
        /// but the matter requires text, or when it is longer than DescriptionMaxLength.
        /// </summary>
        private static bool ValidateDescription(TimeEntryModel theTimeEntry,
            iTimeKeepContracts.v3.MatterConstraints theMatterConstraints,
            out iTimeKeepContracts.v3.GenericError genericError)
        {
            genericError = ElvaVik.iTimeKeep.WebServices.Utils.CreateOKResponse();
            if (theMatterConstraints == null) return false;
            
            if (theMatterConstraints.AllowEmptyDescription == false &&
                string.IsNullOrWhiteSpace(theTimeEntry.WorkDescription))
            {
                genericError = ElvaVik.iTimeKeep.WebServices.Utils.CreateError("InvalidDescription",
                    "Work Description Cannot Be Empty",
                    "Work Description Cannot Be Empty"
                );
                return true;
            }
            
            // The length is counted in characters, including whitespace. With a maximum of 1000, a
            // 1000-character description passes and a 1001-character one fails.
            if (theTimeEntry.WorkDescription.Length > theMatterConstraints.DescriptionMaxLength)
            {
                genericError = ElvaVik.iTimeKeep.WebServices.Utils.CreateError("InvalidDescription",
                    "Work Description Is Too Long",
                    "Work Description Cannot Be Longer Than " + theMatterConstraints.DescriptionMaxLength +
                    " Characters"
                );
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks slots 0 to 9 in order and stops at the first failing one. Each slot's cached list
        /// is looked up and may be null, in which case ValidateSelection applies only its
        /// required-value rule.
        /// </summary>
        private bool ValidateSelectionCodes(TimeEntryModel theTimeEntry,
            iTimeKeepContracts.v3.MatterConstraints theMatterConstraints,
            out iTimeKeepContracts.v3.GenericError genericError)
        {
            genericError = ElvaVik.iTimeKeep.WebServices.Utils.CreateOKResponse();
            if (theMatterConstraints != null)
            {
                // ValidateSelection returns null for a pass, so a non-null value here means the
                // current slot failed.
                iTimeKeepContracts.v3.GenericError selectionError = null;
                selectionError = ValidateSelection(theMatterConstraints.Selection0, theTimeEntry.SelectionId0,
                    GetSelectionListItems(theMatterConstraints.Selection0.SelectionListId));
                if (selectionError != null)
                {
                    genericError = selectionError;
                    return true;
                }

                selectionError = ValidateSelection(theMatterConstraints.Selection1, theTimeEntry.SelectionId1,
                    GetSelectionListItems(theMatterConstraints.Selection1.SelectionListId));
                if (selectionError != null)
                {
                    genericError = selectionError;
                    return true;
                }

                selectionError = ValidateSelection(theMatterConstraints.Selection2, theTimeEntry.SelectionId2,
                    GetSelectionListItems(theMatterConstraints.Selection2.SelectionListId));
                if (selectionError != null)
                {
                    genericError = selectionError;
                    return true;
                }

                selectionError = ValidateSelection(theMatterConstraints.Selection3, theTimeEntry.SelectionId3,
                    GetSelectionListItems(theMatterConstraints.Selection3.SelectionListId));
                if (selectionError != null)
                {
                    genericError = selectionError;
                    return true;
                }

                selectionError = ValidateSelection(theMatterConstraints.Selection4, theTimeEntry.SelectionId4,
                    GetSelectionListItems(theMatterConstraints.Selection4.SelectionListId));
                if (selectionError != null)
                {
                    genericError = selectionError;
                    return true;
                }

                selectionError = ValidateSelection(theMatterConstraints.Selection5, theTimeEntry.SelectionId5,
                    GetSelectionListItems(theMatterConstraints.Selection5.SelectionListId));
                if (selectionError != null)
                {
                    genericError = selectionError;
                    return true;
                }

                selectionError = ValidateSelection(theMatterConstraints.Selection6, theTimeEntry.SelectionId6,
                    GetSelectionListItems(theMatterConstraints.Selection6.SelectionListId));
                if (selectionError != null)
                {
                    genericError = selectionError;
                    return true;
                }

                selectionError = ValidateSelection(theMatterConstraints.Selection7, theTimeEntry.SelectionId7,
                    GetSelectionListItems(theMatterConstraints.Selection7.SelectionListId));
                if (selectionError != null)
                {
                    genericError = selectionError;
                    return true;
                }

                selectionError = ValidateSelection(theMatterConstraints.Selection8, theTimeEntry.SelectionId8,
                    GetSelectionListItems(theMatterConstraints.Selection8.SelectionListId));
                if (selectionError != null)
                {
                    genericError = selectionError;
                    return true;
                }

                selectionError = ValidateSelection(theMatterConstraints.Selection9, theTimeEntry.SelectionId9,
                    GetSelectionListItems(theMatterConstraints.Selection9.SelectionListId));
                if (selectionError != null)
                {
                    genericError = selectionError;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Timer entries skip every hours rule. For other entries, the 24-hour cap applies even
        /// without constraints. The zero, negative and increment rules apply only when constraints
        /// are loaded.
        /// </summary>
        private static bool ValidateWorkHours(TimeEntryModel theTimeEntry,
            iTimeKeepContracts.v3.MatterConstraints theMatterConstraints,
            out iTimeKeepContracts.v3.GenericError genericError)
        {
            genericError = ElvaVik.iTimeKeep.WebServices.Utils.CreateOKResponse();
            if (theTimeEntry.IsTimer) return false;
            
            // 0.1m * 24 * 10 is 24, so 24 hours passes and 24.1 fails. This check comes before the
            // null-constraints return, so it also applies when no constraints were loaded.
            if (theTimeEntry.WorkHours > 0.1m * 24 * 10)
            {
                genericError = ElvaVik.iTimeKeep.WebServices.Utils.CreateError("InvalidWorkHours",
                    "Invalid Work Hours",
                    "Work Hours may not exceed 24 hours"
                );
                return true;
            }

            if (theMatterConstraints == null) return false;
            
            // Exact decimal comparison, so 0.00 counts as zero here.
            if (theMatterConstraints.AllowZeroWorkHours == false && theTimeEntry.WorkHours == decimal.Zero)
            {
                genericError = ElvaVik.iTimeKeep.WebServices.Utils.CreateError("InvalidWorkHours",
                    "Invalid Work Hours",
                    "Work Hours Cannot Be Zero"
                );
                return true;
            }
            
            // Negative hours are checked separately from zero, so a matter may allow one and
            // forbid the other.
            if (theMatterConstraints.AllowNegativeWorkHours == false && theTimeEntry.WorkHours < decimal.Zero)
            {
                genericError = ElvaVik.iTimeKeep.WebServices.Utils.CreateError("InvalidWorkHours",
                    "Invalid Work Hours",
                    "Work Hours Cannot Be Negative"
                );
                return true;
            }
            
            if (theMatterConstraints.Force10thsOfHour)
            {
                // A value passes when multiplying it by 10 leaves no fraction. For 1.3, 13 equals
                // Floor(13) and passes; for 1.25, 12.5 differs from 12 and fails.
                if (theTimeEntry.WorkHours * 10 != Math.Floor(theTimeEntry.WorkHours * 10))
                {
                    
                    genericError = ElvaVik.iTimeKeep.WebServices.Utils.CreateError("InvalidWorkHours",
                        "Invalid Work Hours",
                        "Work Hours Must Be Entered In 1/10 Hour Increments"
                    );
                    return true;
                }
            }

            // The quarter-hour rule is checked independently of the tenth-hour rule. Constraints
            // cached by the loader never have both flags set, so at most one of the two rules
            // applies to them.
            if (theMatterConstraints.Force4thsOfHour == false) return false;
            // For 1.25, 5 equals Floor(5) and passes; for 1.3, 5.2 differs from 5 and fails.
            // Negative values follow the same test: -1.3 gives -5.2 against -6 and fails.
            if (theTimeEntry.WorkHours * 4 == Math.Floor(theTimeEntry.WorkHours * 4)) return false;
            
            genericError = ElvaVik.iTimeKeep.WebServices.Utils.CreateError("InvalidWorkHours",
                "Invalid Work Hours",
                "Work Hours Must Be Entered In 1/4 Hour Increments"
            );
            return true;
        }

        /// <summary>
        /// Without constraints, any date passes. Otherwise the date must not be in the future when
        /// that is disallowed, and must fall inside the inclusive minimum and maximum bounds.
        /// </summary>
        private static bool ValidateWorkDate(TimeEntryModel theTimeEntry,
            iTimeKeepContracts.v3.MatterConstraints theMatterConstraints,
            out iTimeKeepContracts.v3.GenericError error)
        {
            error = ElvaVik.iTimeKeep.WebServices.Utils.CreateOKResponse();
            if (theMatterConstraints != null)
            {
                // This holds the current local date and time, so the future check compares full
                // DateTime values, time of day included, rather than dates alone.
                var today = DateTime.Now;
                var d = theTimeEntry.WorkDateAsDate;
                if (theMatterConstraints.AllowFutureWorkDates == false && d > today)
                {
                    error = ElvaVik.iTimeKeep.WebServices.Utils.CreateError("InvalidWorkDate", "Invalid Work Date", "Future Work Dates Are Not Allowed");
                    return true;
                }

                // The bound strings were filled by the loader when blank, so for constraints
                // cached through it this parse always receives a formatted date.
                var minD = iTimeKeepUtils.ParseDateOnlyString(theMatterConstraints.MinimumAllowedWorkDate);
                // The minimum is inclusive: a work date equal to minD passes.
                if (d < minD)
                {
                    error = ElvaVik.iTimeKeep.WebServices.Utils.CreateError("InvalidWorkDate", "Invalid Work Date",
                        "Work Dates Earlier Than " + minD + " Are Not Allowed"
                    );
                    return true;
                }

                var maxD = iTimeKeepUtils.ParseDateOnlyString(theMatterConstraints.MaximumAllowedWorkDate);
                // The maximum is inclusive as well: a date equal to maxD passes.
                if (d <= maxD) return false;
                
                error = ElvaVik.iTimeKeep.WebServices.Utils.CreateError("InvalidWorkDate", "Invalid Work Date",
                    "Work Dates After " + maxD + " Are Not Allowed"
                );
                return true;

            }

            return false;
        }

        /// <summary>
        /// Fails for non-timer entries whose matter is cached and marked temporary. A matter id
        /// missing from Matters cannot be recognized as temporary, so it passes.
        /// </summary>
        private bool ValidateTemporaryMatter(TimeEntryModel theTimeEntry, out iTimeKeepContracts.v3.GenericError error)
        {
            error = ElvaVik.iTimeKeep.WebServices.Utils.CreateOKResponse();
            if (theTimeEntry.IsTimer) return false;

            //NOTE: the server doesn't "return" anything for a temporary matter, we need to check it locally
            if (!IsTemporaryMatter(theTimeEntry.MatterId)) return false;

            error = ElvaVik.iTimeKeep.WebServices.Utils.CreateError("InvalidMatter", "Temporary Matter",
                "Timecard contains Temporary Matter. Please replace with a Matter for your firm");
            return true;
        }

        /// <summary>
        /// A null, empty or whitespace MatterId fails. This is the first check, so no later check
        /// sees an entry without a matter.
        /// </summary>
        private static bool ValidateMatter(TimeEntryModel theTimeEntry,
            out iTimeKeepContracts.v3.GenericError genericError)
        {
            genericError = ElvaVik.iTimeKeep.WebServices.Utils.CreateOKResponse();
            if (!string.IsNullOrWhiteSpace(theTimeEntry.MatterId)) return false;
            genericError = ElvaVik.iTimeKeep.WebServices.Utils.CreateError("InvalidMatter", "Missing Matter",
                "Please select a matter before continuing.");
            return true;
        }

        /// <summary>
        /// Returns null when the slot is acceptable, and otherwise an error naming the slot's
        /// label. Disabled slots always pass. A required slot with a blank id fails. Blank optional
        /// ids, slots with no cached list, and ids found in the list all pass.
        /// </summary>
        private iTimeKeepContracts.v3.GenericError ValidateSelection(
            iTimeKeepContracts.v3.SelectionList theSelectionConstraints, string theSelectionId,
            SmartSelectionList theSelectionValidationInfo)
        {
            if (theSelectionConstraints.Enabled == false) return null;

            if ((theSelectionConstraints.Required) && (string.IsNullOrWhiteSpace(theSelectionId)))
                return ElvaVik.iTimeKeep.WebServices.Utils.CreateError("MissingSelection",
                    theSelectionConstraints.SelectionLabel + " Cannot Be Empty",
                    theSelectionConstraints.SelectionLabel + " Cannot Be Empty"
                );

            // If there is no value here (and we are ok with it) or we have no validation context, then we have no reason to complain
            if (string.IsNullOrWhiteSpace(theSelectionId)) return null;
            if (theSelectionValidationInfo == null) return null;

            var seenIt = theSelectionValidationInfo.AllItems.FirstOrDefault(s => s.SelectionId == theSelectionId);
            // The id "0" is accepted even when the list does not contain it. Any other id not
            // found in the list falls through to the error below.
            if (theSelectionId == "0" && seenIt == null) return null;
            if (seenIt != null) return null;
            
            return ElvaVik.iTimeKeep.WebServices.Utils.CreateError("InvalidSelection",
                theSelectionConstraints.SelectionLabel + " Is Invalid",
                theSelectionConstraints.SelectionLabel + " Is Invalid (SelectionId: " + theSelectionId + ")"
            );
        }

        /// <summary>
        /// Returns null when the list was never fetched or came back empty, because only non-empty
        /// lists are cached.
        /// </summary>
        private SmartSelectionList GetSelectionListItems(string selectionListId)
        {
            return SmartSelectionLists.GetValueOrDefault(selectionListId, null);
        }

        /// <summary>
        /// Used when validating from a draft. The entry passes only if IsTimer is true, and
        /// otherwise fails with the timer-not-ended error. The constraints are not consulted.
        /// </summary>
        private static bool ValidateTimerFromDraft(TimeEntryModel theTimeEntry,
            iTimeKeepContracts.v3.MatterConstraints theMatterConstraints,
            out iTimeKeepContracts.v3.GenericError genericError)
        {
            genericError = ElvaVik.iTimeKeep.WebServices.Utils.CreateOKResponse();
            if (theTimeEntry.IsTimer) return false;
            genericError = ElvaVik.iTimeKeep.WebServices.Utils.CreateError("InvalidWorkHours", "Timer Has Not Been Ended",
                "The Timer Must Be Ended Before This Entry Can Be Saved"
            );
            return true;
        }

        /// <summary>
        /// Templates and entries without constraints pass. An entry still in timer mode fails only
        /// when its matter forbids zero work hours.
        /// </summary>
        private static bool ValidateTimer(TimeEntryModel theTimeEntry,
            iTimeKeepContracts.v3.MatterConstraints theMatterConstraints,
            out iTimeKeepContracts.v3.GenericError genericError)
        {
            genericError = ElvaVik.iTimeKeep.WebServices.Utils.CreateOKResponse();
            if (theTimeEntry.IsTemplate) return false;
            if (theMatterConstraints == null) return false;
            if (theTimeEntry.IsInTimerMode && theMatterConstraints.AllowZeroWorkHours == false)
            {
                genericError = ElvaVik.iTimeKeep.WebServices.Utils.CreateError("InvalidWorkHours", "Timer Has Not Been Ended",
                    "The Timer Must Be Ended Before This Entry Can Be Saved"
                );
                return true;
            }

            return false;
        }


        /// <summary>
        /// Builds suggestions in list order, front first. It skips ids with no cached matter and,
        /// on request, temporary matters. Each result carries its own temporary flag.
        /// </summary>
        public List<SearcheableMatter> GetMatterSuggestions(bool excludeTemporaryMatters = false)
        {
            var suggestions = new List<SearcheableMatter>();
            foreach (var theMatterId in _suggestedMatterIds)
            {
                //NOTE: Temporary are shown in a different view
                if (excludeTemporaryMatters && IsTemporaryMatter(theMatterId))
                    continue;

                var theMatter = Matters.GetValueOrDefault(theMatterId, null);
                if (theMatter == null) continue;
                suggestions.Add(new SearcheableMatter(theMatter, theMatter.IsTemporaryMatter()));
            }

            return suggestions;
        }

        /// <summary>
        /// Fetches only the requested ids that are not in Matters and adds them to the cache.
        /// Except also removes duplicates from the request. The result is a lazy query, evaluated
        /// once for the emptiness test and again by ToList. A server error throws ApiCallException
        /// and leaves the cache unchanged.
        /// </summary>
        public async Task EnsureMattersAreCached(List<string> matterIds)
        {
            var matterIdsInCache = Matters.Select(x => x.MatterId);
            var matterIdsToSearchFor = matterIds.Except(matterIdsInCache);

            if (matterIdsToSearchFor.IsNotNullOrEmpty())
            {
                var serviceResponse =
                    await _alvatiaWebApiService.GetMattersInformation(matterIdsToSearchFor.ToList());
                if (iTimeKeepUtils.IsError(serviceResponse.Status))
                    throw new ApiCallException(serviceResponse.Status);

                AddMatterRange(serviceResponse.Response);
            }
        }

        /// <summary>
        /// Removes the id if it is present, then puts it at the front, so repeated calls never
        /// create duplicates. For example, [A, B, C] becomes [C, A, B] for C, and [D, A, B, C] for
        /// a new id D.
        /// </summary>
        public void SetTopMatterSuggestion(string matterId)
        {
            _suggestedMatterIds.Remove(matterId);
            _suggestedMatterIds.AddFirst(matterId);
        }

        /// <summary>
        /// Returns an empty string rather than null when there are no suggestions.
        /// </summary>
        public string PeekTopSuggestion()
        {
            return _suggestedMatterIds.FirstOrDefault() ?? "";
        }

        /// <summary>
        /// On success, replaces the suggestion order with the server's order and caches each
        /// returned matter. On error, the existing suggestions stay as they are. Either way the
        /// status is returned to the caller.
        /// </summary>
        public async Task<iTimeKeepContracts.v3.GenericError> InitializeMatterSuggestions()
        {
            var response = await _alvatiaWebApiService.GetMatterSuggestions();

            if (!iTimeKeepUtils.IsError(response.Status))
            {
                _suggestedMatterIds.Clear();

                var receivedMatters = response.Response;

                foreach (var matter in receivedMatters)
                {
                    _suggestedMatterIds.AddLast(matter.MatterId);
                    Matters.AddOrUpdate(matter.MatterId, matter);
                }
            }

            return response.Status;
        }

        /// <summary>
        /// Clears all four stores together so no constraint, list or suggestion outlives the
        /// matters it belongs to.
        /// </summary>
        public void Clear()
        {
            Matters.Clear();
            MatterConstraints.Clear();
            _suggestedMatterIds.Clear();
            SmartSelectionLists.Clear();
        }

        /// <summary>
        /// Creates a temporary matter under a new GUID and inserts it through the sync manager. It
        /// caches the matter the manager returns, puts it at the top of the suggestions, and
        /// records a telemetry event with its name.
        /// </summary>
        public async Task<iTimeKeepContracts.v3.Matter> AddTemporaryMatter(string tempMatterName,
            ISyncManager syncManager)
        {
            iTimeKeepContracts.v3.Matter temporaryMatter = CreateTempMatter(tempMatterName);

            var theMatter = await syncManager.Insert(temporaryMatter.MatterId, temporaryMatter);
            // TryAdd does not overwrite an entry that already has this id.
            Matters.TryAdd(theMatter.MatterId, theMatter);
            SetTopMatterSuggestion(theMatter.MatterId);

            TrackCustomEvents.TempMatterCreated(_telemetry, tempMatterName);

            return theMatter;
        }

        /// <summary>
        /// Uses the given name as both the matter name and the client name, which is why the rename
        /// path updates both.
        /// </summary>
        private static iTimeKeepContracts.v3.Matter CreateTempMatter(string matterName)
        {
            return new iTimeKeepContracts.v3.Matter
            {
                MatterName = matterName,
                ClientName = matterName,
                MatterId = Guid.NewGuid().ToString(),
                Temporary = true,
            };
        }

        /// <summary>
        /// With forceFromServer, the server's temporary matters are used. If none were fetched, or
        /// the server returned null or an empty list, the cached matters flagged temporary are used
        /// instead. The result is sorted by ClientName. Matters fetched from the server are not
        /// added to the cache.
        /// </summary>
        public async Task<IList<SearcheableMatter>> GetTemporaryMatters(bool forceFromServer = false)
        {
            var temporaryMatters = new List<iTimeKeepContracts.v3.Matter>();

            if (forceFromServer)
                temporaryMatters = await _alvatiaWebApiService.GetTemporaryMatters();

            if (CollectionExtensions.IsNullOrEmpty(temporaryMatters))
                temporaryMatters = Matters.Where(x => x.IsTemporaryMatter()).ToList();

            if (CollectionExtensions.IsNullOrEmpty(temporaryMatters))
                    return new List<SearcheableMatter>();

            var temporaryMattersSearcheable = temporaryMatters
                .Select(x => new SearcheableMatter(x, true))
                .OrderBy(x => x.TheMatter.ClientName)
                .ToList();

            return temporaryMattersSearcheable;
        }

        public Task<iTimeKeepContracts.v3.Matter> UpdateTemporaryMatter(iTimeKeepContracts.v3.Matter originalMatter,
            string newName, ISyncManager syncManager)
        {
            // Only cached matters are renamed; otherwise the original is returned unchanged.
            if (Matters.ContainsKey(originalMatter.MatterId) == false)
                return Task.FromResult(originalMatter);

            // matterToUpdate refers to the same object as originalMatter, so the caller's instance
            // is renamed as well.
            var matterToUpdate = originalMatter;
            matterToUpdate.MatterName = newName;
            matterToUpdate.ClientName = newName;

            // The update is started without being awaited. The cached matter below is renamed and
            // returned whatever the outcome of the sync.
            syncManager.Update(originalMatter.MatterId, matterToUpdate).FireAndForgetWithLog();

            // The cached instance is renamed separately because it may be a different object from
            // the one passed in.
            iTimeKeepContracts.v3.Matter newMatter = Matters[originalMatter.MatterId];
            newMatter.ClientName = newName;
            newMatter.MatterName = newName;

            return Task.FromResult(newMatter);
        }

        /// <summary>
        /// Only a cached matter is removed. Its suggestion entry goes with it, and the sync delete
        /// is started without waiting for it. Any constraints cached for that id are left in place.
        /// </summary>
        public Task DeleteTemporaryMatter(iTimeKeepContracts.v3.Matter matter, ISyncManager syncManager)
        {
            if (Matters.ContainsKey(matter.MatterId))
            {
                Matters.Remove(matter.MatterId);
                _suggestedMatterIds.Remove(matter.MatterId);

                syncManager.Delete(matter.MatterId, matter).FireAndForgetSilent();
            }

            return Task.FromResult(0);
        }

        /// <summary>
        /// Fills a time entry's ten selection ids from its matter's constraints and lists. A null
        /// entry or empty matter id is ignored. Constraints are loaded only if not yet cached, and
        /// a load error throws ApiCallException.
        /// </summary>
        public async Task SetMatterSelectionCodes(TimeEntryModel timeEntryModel)
        {
            // Validate Input
            if (timeEntryModel == null) return;
            if (timeEntryModel.MatterId.IsNullOrEmpty()) return;

            if (!MatterConstraints.ContainsKey(timeEntryModel.MatterId))
            {
                var loadMatterConstraintsResult = 
                    await LoadMatterConstraintsAndSelectionListsAsync(timeEntryModel.MatterId);
                if (ElvaVik.iTimeKeep.WebServices.Utils.IsError(loadMatterConstraintsResult.Status)) 
                    throw new ApiCallException(loadMatterConstraintsResult.Status);
            }
            
            var theMatterConstraints = MatterConstraints.GetValueOrDefault(timeEntryModel.MatterId);
            // Offline with nothing cached, the load reports OK without storing constraints. In
            // that case the entry is left as it was.
            if (theMatterConstraints == null) return;

            // Set Reasonable Defaults
            MergeTimeEntrySelectionCodeForMatter(timeEntryModel, theMatterConstraints);
        }

        /// <summary>
        /// Reads the default-overrides setting once and applies it to all ten slots. Every slot is
        /// reassigned, so a disabled slot, or one whose list is not cached, ends up with an empty
        /// string.
        /// </summary>
        private void MergeTimeEntrySelectionCodeForMatter(TimeEntryModel timeEntryModel,
            iTimeKeepContracts.v3.MatterConstraints matterConstraints)
        {
            var defaultOverridesSelection = _propertyService.DefaultOverridesSelectionCodes();
            timeEntryModel.SelectionId0 = DetermineInitialSelectionValue(
                timeEntryModel.SelectionId0, 
                matterConstraints.Selection0, 
                SmartSelectionLists.GetValueOrDefault(matterConstraints.Selection0.SelectionListId), 
                defaultOverridesSelection);
            
            timeEntryModel.SelectionId1 = DetermineInitialSelectionValue(
                timeEntryModel.SelectionId1, 
                matterConstraints.Selection1, 
                SmartSelectionLists.GetValueOrDefault(matterConstraints.Selection1.SelectionListId), 
                defaultOverridesSelection);
            
            timeEntryModel.SelectionId2 = DetermineInitialSelectionValue(
                timeEntryModel.SelectionId2, 
                matterConstraints.Selection2, 
                SmartSelectionLists.GetValueOrDefault(matterConstraints.Selection2.SelectionListId), 
                defaultOverridesSelection);
            
            timeEntryModel.SelectionId3 = DetermineInitialSelectionValue(
                timeEntryModel.SelectionId3, 
                matterConstraints.Selection3, 
                SmartSelectionLists.GetValueOrDefault(matterConstraints.Selection3.SelectionListId), 
                defaultOverridesSelection);
            
            timeEntryModel.SelectionId4 = DetermineInitialSelectionValue(
                timeEntryModel.SelectionId4, 
                matterConstraints.Selection4, 
                SmartSelectionLists.GetValueOrDefault(matterConstraints.Selection4.SelectionListId), 
                defaultOverridesSelection);
            
            timeEntryModel.SelectionId5 = DetermineInitialSelectionValue(
                timeEntryModel.SelectionId5, 
                matterConstraints.Selection5, 
                SmartSelectionLists.GetValueOrDefault(matterConstraints.Selection5.SelectionListId), 
                defaultOverridesSelection);
            
            timeEntryModel.SelectionId6 = DetermineInitialSelectionValue(
                timeEntryModel.SelectionId6, 
                matterConstraints.Selection6, 
                SmartSelectionLists.GetValueOrDefault(matterConstraints.Selection6.SelectionListId), 
                defaultOverridesSelection);
            
            timeEntryModel.SelectionId7 = DetermineInitialSelectionValue(
                timeEntryModel.SelectionId7, 
                matterConstraints.Selection7, 
                SmartSelectionLists.GetValueOrDefault(matterConstraints.Selection7.SelectionListId), 
                defaultOverridesSelection);
            
            timeEntryModel.SelectionId8 = DetermineInitialSelectionValue(
                timeEntryModel.SelectionId8, 
                matterConstraints.Selection8, 
                SmartSelectionLists.GetValueOrDefault(matterConstraints.Selection8.SelectionListId), 
                defaultOverridesSelection);
            
            timeEntryModel.SelectionId9 = DetermineInitialSelectionValue(
                timeEntryModel.SelectionId9, 
                matterConstraints.Selection9, 
                SmartSelectionLists.GetValueOrDefault(matterConstraints.Selection9.SelectionListId), 
                defaultOverridesSelection);
        }

        /// <summary>
        /// Picks a slot's value from these rules. With no cached list, no slot information, or a
        /// disabled slot, the result is empty. With defaults overriding, it is the default if the
        /// list holds it. With no prior value, it is also the default. A prior value in the list is
        /// kept; otherwise the default is used if valid. Any default not in the list gives empty.
        /// </summary>
        private string DetermineInitialSelectionValue(string priorSelectionId, 
            iTimeKeepContracts.v3.SelectionList selectionInformation, 
            SmartSelectionList validSelectionOptions, 
            bool defaultOverridesSelection)
        {
            if (validSelectionOptions == null) return string.Empty;
            if (selectionInformation == null) return string.Empty;
            if (!selectionInformation.Enabled) return string.Empty;

            if (defaultOverridesSelection)
            {
                if (!validSelectionOptions.AllItems.Any(x => x.SelectionId == selectionInformation.DefaultSelectionId))
                    return string.Empty;
                
                return selectionInformation.DefaultSelectionId;
            }

            // Example with the list {A, B} and default B: prior A with overrides off keeps A;
            // prior Z gives B; an empty prior gives B; with overrides on, even prior A gives B.
            if (!priorSelectionId.IsNotNullOrEmpty())
            {
                if (!validSelectionOptions.AllItems.Any(x => x.SelectionId == selectionInformation.DefaultSelectionId))
                    return string.Empty;
                
                return selectionInformation.DefaultSelectionId;
            }

            if (validSelectionOptions.AllItems.Any(x => x.SelectionId == priorSelectionId))
                return priorSelectionId;

            if (!validSelectionOptions.AllItems.Any(x => x.SelectionId == selectionInformation.DefaultSelectionId))
                return string.Empty;
            
            return selectionInformation.DefaultSelectionId;
        }


        /// <summary>
        /// An id missing from Matters counts as not temporary. The checks that rely on this
        /// therefore only recognize temporary matters that are already cached.
        /// </summary>
        private bool IsTemporaryMatter(string matterId)
        {
            if (Matters.ContainsKey(matterId) == false)
                return false;

            var theMatter = Matters[matterId];
            return theMatter.IsTemporaryMatter();
        }
    }
}
