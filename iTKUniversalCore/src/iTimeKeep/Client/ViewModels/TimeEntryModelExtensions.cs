/*
 * Helpers around TimeEntryModel for copying, resetting and converting time entries, and for
 * reading their status. Duplication and reset share a set of fields: matter, date, hours,
 * description, the ten selection ids and category. Status moves between two forms:
 * GetTimeEntryStatus turns a server "Final" entry with read-only fields into "FinalEditable" for
 * the model. GetTimeEntryModelStatus turns it back to "Final" when ToRequestTimerChange builds the
 * outgoing request. CanBeDeleted and isUnReleaseTimeCard branch on that model-side status, and
 * issue lists are merged per IssueType on the model.
 */
using iTK_UniversalCore;
using iTimeKeepContracts.v3;
using System.Collections.Generic;
using System.Linq;

namespace iTimeKeep.Client.ViewModels
{
    public static class TimeEntryModelExtensions
    {
        /// <summary>
        /// Copies only the timecard content; id, status, version and timer state stay with the
        /// destination. A null on either side makes it a no-op.
        /// </summary>
        private static void CopyTimecardData(this TimeEntryModel source, TimeEntryModel destination)
        {
            if (source == null || destination == null)
            {
                return;
            }

            destination.MatterId = source.MatterId;
            destination.WorkDateAsDate = source.WorkDateAsDate;
            destination.WorkHours = source.WorkHours;
            destination.WorkDescription = source.WorkDescription;
            destination.SelectionId0 = source.SelectionId0;
            destination.SelectionId1 = source.SelectionId1;
            destination.SelectionId2 = source.SelectionId2;
            destination.SelectionId3 = source.SelectionId3;
            destination.SelectionId4 = source.SelectionId4;
            destination.SelectionId5 = source.SelectionId5;
            destination.SelectionId6 = source.SelectionId6;
            destination.SelectionId7 = source.SelectionId7;
            destination.SelectionId8 = source.SelectionId8;
            destination.SelectionId9 = source.SelectionId9;
            destination.CategoryId = source.CategoryId;
        }

        /// <summary>
        /// Builds a new unsaved entry from an existing one; a null source gives null.
        /// </summary>
        public static TimeEntryModel DuplicateEntry(this TimeEntryModel theEntry, bool defaultNewEntriesToDraft, string createdFrom = "MyTimeItemDuplicated")
        {
            if (theEntry == null)
            {
                return null;
            }
            var newModel = new TimeEntryModel(null, null, null, null, null);
            // The copy runs with code expansion off, and the flag is then set to true whatever the
            // source had.
            newModel.CodeExpansionEnabled = false;
            theEntry.CopyTimecardData(newModel);
            newModel.CodeExpansionEnabled = true;
            newModel.ToBeSavedAsDraft = defaultNewEntriesToDraft;
            // Status is always "Draft"; only ToBeSavedAsDraft follows the defaultNewEntriesToDraft
            // argument.
            newModel.Status = "Draft";
            newModel.CreatedFrom = createdFrom;
            newModel.TimerTemplateAlias = theEntry.TimerTemplateAlias;
           
            return newModel;
        }

        /// <summary>
        /// Replaces the issues of one IssueType on the model's existing list and keeps issues of
        /// other types. Incoming issues are added whatever their own type, skipping any the list
        /// already Contains.
        /// </summary>
        public static void AddTimeCardIssuesRangeAndNotify(this TimeEntryModel timeEntryModel, List<TimeCardIssue> issues, IssueType type)
        {
            // Reference or Equals check on the current list; skipped when TimeCardIssues is
            // null.
            if (timeEntryModel.TimeCardIssues?.Equals(issues) == true)
            {
                return;
            }
            var originalIssues = timeEntryModel.TimeCardIssues;
            // If the model has no list, nothing is added and TimeCardIssues ends up null again.
            originalIssues?.RemoveAll(x => x.Type == type);
            // The property is set to null and then back to the same list, so its setter sees a
            // change even though the list object is reused.
            timeEntryModel.TimeCardIssues = null;
            if (issues.IsNotNullOrEmpty())
            {
                issues.ForEach(issue => {
                    if (originalIssues != null && !originalIssues.Contains(issue))
                    {
                        originalIssues.Add(issue);
                    }
                });
            }
            timeEntryModel.TimeCardIssues = originalIssues;
        }

        /// <summary>
        /// Null or empty input gives null; otherwise a lazy projection through
        /// TimeEntryModel.ToEntry.
        /// </summary>
        public static IEnumerable<TimeEntry> ToTimeEntries(this IEnumerable<TimeEntryModel> timeEntryModels)
        {
            if (timeEntryModels.IsNullOrEmpty())
            {
                return null;
            }
            return timeEntryModels.Select(TimeEntryModel.ToEntry);
        }

        public static string GetTimeEntryStatus(this TimeEntry timeEntry)
        {
            // Example: status "Final" with ReadOnlyFields ["workhours"] gives "FinalEditable";
            // "Final" with none stays "Final".
            var isReadOnly = timeEntry.Metadata.ReadOnlyFields != null && timeEntry.Metadata.ReadOnlyFields.Any();
            if (timeEntry.Metadata.Status == "Final" && isReadOnly)
            {
                return "FinalEditable";
            }
            return timeEntry.Metadata.Status;
        }

        /// <summary>
        /// Inverse of GetTimeEntryStatus, used when sending the entry back in ToRequestTimerChange.
        /// </summary>
        public static string GetTimeEntryModelStatus(this TimeEntryModel timeEntryModel)
        {
            if (timeEntryModel.Status == "FinalEditable")
            {
                return "Final";
            }
            return timeEntryModel.Status;
        }

        public static bool CanBeDeleted(this TimeEntryModel timeEntryModel)
        {
            // The property service is resolved on every call, even when the status alone decides
            // the answer.
            var propertyService = Factory.Resolve<IPropertyService>();
            switch (timeEntryModel.Status)
            {
                // Every status except "Final" and "FinalEditable", such as "Draft", can be
                // deleted.
                case "Final": return false;
                case "FinalEditable": return propertyService.AllowReleaseEditTimeCardsToBeDeleted();
                default: return true;
            }
        }

        public static bool isMatterChanged(this TimeEntryModel timeEntryModel)
        {
            // Compares against the last committed snapshot, so it needs LatestCommittedChanges to
            // be set.
            return timeEntryModel.LatestCommittedChanges.MatterId != timeEntryModel.MatterId;
        }

        public static bool isUnReleaseTimeCard(this TimeEntryModel timeEntryModel)
        {
            // True only for entries that are neither released form and have no running timer.
            return timeEntryModel.Status != "FinalEditable" && timeEntryModel.Status != "Final" && !timeEntryModel.IsTimerRunning;
        }

        public static bool isTotalTimeCard(this TimeEntryModel timeEntryModel)
        {
            return !timeEntryModel.IsTimerRunning;
        }

        /// <summary>
        /// A nonzero WorkHours wins; otherwise the accumulated timer time is converted, e.g.
        /// 5,400,000 ms gives 1.5 hours.
        /// </summary>
        public static decimal TotalWorkHours(this TimeEntryModel timeEntryModel)
        {
            if(timeEntryModel.WorkHours != 0)
            {
                return timeEntryModel.WorkHours;
            }
            return((decimal)System.TimeSpan.FromMilliseconds(timeEntryModel.TotalTimerRunningTimeInMs).TotalHours);
        }

        /// <summary>
        /// Clears the entry for reuse as a new one while keeping matter, work date and category.
        /// TimeCardIssues must be a non-null list here.
        /// </summary>
        public static void RestoreToAddNew(this TimeEntryModel timeEntryModel)
        {
            timeEntryModel.TimeCardIssues.Clear();
            CleanSelectionIds(timeEntryModel);
            timeEntryModel.TimeEntryId = string.Empty;
            timeEntryModel.WorkDescription = string.Empty;
            timeEntryModel.WorkHours = 0;
            timeEntryModel.CreatedOn = string.Empty;
            timeEntryModel.Status = "Draft";
            timeEntryModel.StatusDate = string.Empty;
            timeEntryModel.SaveErrorInformationErrorCode = string.Empty;
            timeEntryModel.SaveErrorInformationErrorDescription = string.Empty;
            timeEntryModel.SaveErrorInformationErrorLabel = string.Empty;
            // The timer is reset before RequestRefreshTimerButtons so the refreshed buttons see
            // the zeroed timer.
            timeEntryModel.SetTimer(0, null);
            timeEntryModel.VersionId = string.Empty;
            timeEntryModel.RequestRefreshTimerButtons();
        }

        public static void CleanSelectionIds(this TimeEntryModel timeEntryModel)
        {
            timeEntryModel.SelectionId0 = string.Empty;
            timeEntryModel.SelectionId1 = string.Empty;
            timeEntryModel.SelectionId2 = string.Empty;
            timeEntryModel.SelectionId3 = string.Empty;
            timeEntryModel.SelectionId4 = string.Empty;
            timeEntryModel.SelectionId5 = string.Empty;
            timeEntryModel.SelectionId6 = string.Empty;
            timeEntryModel.SelectionId7 = string.Empty;
            timeEntryModel.SelectionId8 = string.Empty;
            timeEntryModel.SelectionId9 = string.Empty;
        }

        /// <summary>
        /// Builds the timer-change request from the model. It writes straight into Metadata and
        /// SaveErrorInformation, so those must already exist on a new Request_TimerChange.
        /// </summary>
        public static Request_TimerChange ToRequestTimerChange(this TimeEntryModel modelEntry, System.DateTime? workDate = default(System.DateTime?))
        {
            var modelEntryRequestApi = new iTimeKeepContracts.v3.Request_TimerChange();
            modelEntryRequestApi.MatterId = modelEntry.MatterId;
            modelEntryRequestApi.OwnerUserId = modelEntry.OwnerUserId;
            modelEntryRequestApi.SelectionId0 = modelEntry.SelectionId0;
            modelEntryRequestApi.SelectionId1 = modelEntry.SelectionId1;
            modelEntryRequestApi.SelectionId2 = modelEntry.SelectionId2;
            modelEntryRequestApi.SelectionId3 = modelEntry.SelectionId3;
            modelEntryRequestApi.SelectionId4 = modelEntry.SelectionId4;
            modelEntryRequestApi.SelectionId5 = modelEntry.SelectionId5;
            modelEntryRequestApi.SelectionId6 = modelEntry.SelectionId6;
            modelEntryRequestApi.SelectionId7 = modelEntry.SelectionId7;
            modelEntryRequestApi.SelectionId8 = modelEntry.SelectionId8;
            modelEntryRequestApi.SelectionId9 = modelEntry.SelectionId9;

            // The selection labels go into the matching _Display fields next to each id.
            modelEntryRequestApi.SelectionId0_Display = modelEntry.SelectionLabel0;
            modelEntryRequestApi.SelectionId1_Display = modelEntry.SelectionLabel1;
            modelEntryRequestApi.SelectionId2_Display = modelEntry.SelectionLabel2;
            modelEntryRequestApi.SelectionId3_Display = modelEntry.SelectionLabel3;
            modelEntryRequestApi.SelectionId4_Display = modelEntry.SelectionLabel4;
            modelEntryRequestApi.SelectionId5_Display = modelEntry.SelectionLabel5;
            modelEntryRequestApi.SelectionId6_Display = modelEntry.SelectionLabel6;
            modelEntryRequestApi.SelectionId7_Display = modelEntry.SelectionLabel7;
            modelEntryRequestApi.SelectionId8_Display = modelEntry.SelectionLabel8;
            modelEntryRequestApi.SelectionId9_Display = modelEntry.SelectionLabel9;

            modelEntryRequestApi.Billable = modelEntry.Billable;
            modelEntryRequestApi.TimeEntryId = modelEntry.TimeEntryId;
            // A passed workDate overrides the model's date and is formatted as a date only;
            // without it the model's WorkDate string is sent as is.
            modelEntryRequestApi.WorkDate = ((workDate == null) ? modelEntry.WorkDate : iTimeKeepUtils.FormatDateOnly(workDate.Value));
            modelEntryRequestApi.WorkDescription = modelEntry.WorkDescription;
            modelEntryRequestApi.WorkHours = modelEntry.WorkHours;
            modelEntryRequestApi.Metadata.CreatedOn = modelEntry.CreatedOn;
            // Read-only field names are lowercased; a null list stays null.
            modelEntryRequestApi.Metadata.ReadOnlyFields = modelEntry.ReadOnlyFields?.Select(x => x.ToLower()).ToList();
            // "FinalEditable" is sent as "Final".
            modelEntryRequestApi.Metadata.Status = GetTimeEntryModelStatus(modelEntry);
            modelEntryRequestApi.Metadata.StatusDate = modelEntry.StatusDate;
            modelEntryRequestApi.Metadata.SaveErrorInformation.ErrorCode = modelEntry.SaveErrorInformationErrorCode;
            modelEntryRequestApi.Metadata.SaveErrorInformation.ErrorDescription = modelEntry.SaveErrorInformationErrorDescription;
            modelEntryRequestApi.Metadata.SaveErrorInformation.ErrorLabel = modelEntry.SaveErrorInformationErrorLabel;
            modelEntryRequestApi.Metadata.SubscriptionId = modelEntry.SubscriptionId;
            modelEntryRequestApi.Metadata.TimerAccumulatedMilliseconds = modelEntry.TimerAccumulatedMilliseconds;
            // With no starting time the field is sent as an empty string; otherwise it is
            // formatted as UTC.
            modelEntryRequestApi.Metadata.TimerStartingTime = string.Empty;
            if (modelEntry.TimerStartingTime.HasValue)
            {
                modelEntryRequestApi.Metadata.TimerStartingTime = iTimeKeepUtils.FormatUTCDateTime(modelEntry.TimerStartingTime.Value);
            }
            modelEntryRequestApi.Metadata.VersionId = modelEntry.VersionId;
            modelEntryRequestApi.Metadata.IntelligentTeamInfo = new iTimeKeepContracts.v3.IntelligentTeamInformation
            {
                CreatedBy = modelEntry.UserCreatedIntelligentTeams,
                CreatedThroughIntelligentTeam = modelEntry.CreatedFromIntelligentTeams
            };
            modelEntryRequestApi.TimerTemplateAlias = modelEntry.TimerTemplateAlias;
            modelEntryRequestApi.CategoryId = modelEntry.CategoryId;
            return modelEntryRequestApi;
        }

        /// <summary>
        /// Without a StartTime the span comes from WorkHours, e.g. 1.25 gives 1 hour 15 minutes.
        /// With one, a missing EndTime falls back to its type's default value.
        /// </summary>
        public static System.TimeSpan SubtractStartAndEndTime(this TimeEntryModel timeEntryModel)
        {
            if (timeEntryModel.StartTime == null) {
                return System.TimeSpan.FromHours((double)timeEntryModel.WorkHours);
            }
            return timeEntryModel.EndTime.GetValueOrDefault() - timeEntryModel.StartTime.GetValueOrDefault();
        }
    }
}
