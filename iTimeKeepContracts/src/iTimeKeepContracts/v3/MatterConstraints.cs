/*
 * Describes the rules and entry fields that apply to time entries for one matter: permission
 * flags, an allowed work-date range, a description length, rounding, ten selection lists, five
 * free-text fields, alerts and dependencies between selection items. The constructor builds a
 * permissive default. Every Allow flag is true, neither Force flag is set, the date range is very
 * wide and DescriptionMaxLength is int.MaxValue, so an unconfigured instance imposes effectively
 * no limits.
 */
using System.Collections.Generic;
namespace iTimeKeepContracts.v3
{
    public class MatterConstraints : iTimeKeepBase
    {
        public string MatterId { get; set; }

        public bool AllowAdditionalTimeEntries { get; set; }

        public bool AllowZeroWorkHours { get; set; }

        public bool AllowEmptyDescription { get; set; }

        public bool Force10thsOfHour { get; set; }

        public bool Force4thsOfHour { get; set; }

        public bool AllowFutureWorkDates { get; set; }

        public string MinimumAllowedWorkDate { get; set; }

        public string MaximumAllowedWorkDate { get; set; }

        public bool AllowNegativeWorkHours { get; set; }

        public int DescriptionMaxLength { get; set; }

        public string RoundingType { get; set; }

        public SelectionList Selection0 { get; set; }

        public SelectionList Selection1 { get; set; }

        public SelectionList Selection2 { get; set; }

        public SelectionList Selection3 { get; set; }

        public SelectionList Selection4 { get; set; }

        public SelectionList Selection5 { get; set; }

        public SelectionList Selection6 { get; set; }

        public SelectionList Selection7 { get; set; }

        public SelectionList Selection8 { get; set; }

        public SelectionList Selection9 { get; set; }

        public FreeText FreeText0 { get; set; }

        public FreeText FreeText1 { get; set; }

        public FreeText FreeText2 { get; set; }

        public FreeText FreeText3 { get; set; }

        public FreeText FreeText4 { get; set; }

        public List<MatterAlert> MatterAlerts { get; set; }

        public List<SelectionListItemDependency> SelectionListItemDependencies { get; set; }

        public MatterConstraints()
        {
            // MatterId starts empty, while RoundingType is never assigned in this constructor and
            // stays null.
            MatterId = "";

            AllowAdditionalTimeEntries = true;
            AllowZeroWorkHours = true;
            AllowEmptyDescription = true;
            // Both Force flags start false, so neither one is switched on unless a caller sets it.
            Force10thsOfHour = false;
            Force4thsOfHour = false;
            AllowFutureWorkDates = true;
            MinimumAllowedWorkDate = "1000-01-01";
            // Both bounds are year-month-day strings with four-digit years, so a date such as
            // 1500-06-30 falls between them whether it is compared as text or as a date.
            MaximumAllowedWorkDate = "9999-01-01";

            // All ten selection lists are created instead of left null, and each starts disabled
            // because SelectionList's constructor sets Enabled to false.
            Selection0 = new SelectionList();
            Selection1 = new SelectionList();
            Selection2 = new SelectionList();
            Selection3 = new SelectionList();
            Selection4 = new SelectionList();
            Selection5 = new SelectionList();
            Selection6 = new SelectionList();
            Selection7 = new SelectionList();
            Selection8 = new SelectionList();
            Selection9 = new SelectionList();

            AllowNegativeWorkHours = true;

            // int.MaxValue leaves the description length effectively unbounded by default.
            DescriptionMaxLength = int.MaxValue;

            MatterAlerts = new List<MatterAlert>();

            SelectionListItemDependencies = new List<SelectionListItemDependency>();

            // Each free-text slot likewise starts as a disabled FreeText whose MaxLength is 0.
            FreeText0 = new FreeText();
            FreeText1 = new FreeText();
            FreeText2 = new FreeText();
            FreeText3 = new FreeText();
            FreeText4 = new FreeText();
        }
    }
}
