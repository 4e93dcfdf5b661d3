using System.Collections.Generic;
using System.Linq;
using iTimeKeep.Core;
using iTimeKeep.Client;
using iTimeKeep.Client.Services.CategoryColorCode;
using iTimeKeepContracts.v3;
using iTK_UniversalCore;

namespace iTimeKeep
{
    /// <summary>
    /// What the status of a time entry ("Draft", "Saved", "Final"...) shows: its tag text and
    /// colour, and the lock (final) or saving (on its way to the server) icon.
    /// </summary>
    internal static class EntryStatus
    {
        public static bool IsFinal(string status) => status == "Final" || status == "FinalEditable";
        public static bool IsSaving(string status) => status == "Saving" || status == "SavePending" || status == "TemplateSaving";

        public static string Text(string status)
        {
            switch (status)
            {
                case "Draft": return "DRAFT";
                case "SaveError": return "ERROR";
                case "Template": case "TemplateSaving": return "TEMPLATE";
                default: return IsFinal(status) ? "FINAL" : string.IsNullOrEmpty(status) ? "" : "SUBMITTED";
            }
        }

        public static string ColorKey(string status) =>
            status == "Draft" ? "DraftColor" : status == "SaveError" ? "ErrorsColor" : IsFinal(status) ? "ReleasedColor"
            : status == "Template" || status == "TemplateSaving" ? "PrimaryAccentColor" : "UnReleasedColor";
    }

    public class StatusToTextConverter : ValueConverter<string>
    {
        public StatusToTextConverter() : base(EntryStatus.Text) { }
    }

    public class StatusColorConverter : ValueConverter<string>
    {
        public StatusColorConverter() : base(status => ColorStyle.Get(EntryStatus.ColorKey(status))) { }
    }

    /// <summary>True for a final entry, which shows a lock.</summary>
    public class StatusHasIconConverter : ValueConverter<string>
    {
        public StatusHasIconConverter() : base(status => EntryStatus.IsFinal(status)) { }
    }

    /// <summary>The lock glyph (icon font) of a final entry: closed, or open while it may still be edited.</summary>
    public class StatusToIconConverter : ValueConverter<string>
    {
        public StatusToIconConverter() : base(status => status == "Final" ? "\uF023" : status == "FinalEditable" ? "\uF3C1" : "") { }
    }

    /// <summary>True while the entry is being saved to the server.</summary>
    public class StatusHasSavingIconConverter : ValueConverter<string>
    {
        public StatusHasSavingIconConverter() : base(status => EntryStatus.IsSaving(status)) { }
    }

    /// <summary>Whether a time entry has a work description to show.</summary>
    public class DescriptionSectionVisibilityConverter : ValueConverter<TimeEntryModel>
    {
        public DescriptionSectionVisibilityConverter() : base(entry => !string.IsNullOrWhiteSpace(entry?.WorkDescription)) { }
    }

    /// <summary>Whether a time entry was created from a smart (intelligent) team.</summary>
    public class IntelligentTeamsMarkerConverter : ValueConverter<TimeEntryModel>
    {
        public IntelligentTeamsMarkerConverter() : base(entry => entry?.CreatedFromIntelligentTeams == true) { }
    }

    /// <summary>Whether a time entry's issues include an outside counsel guidelines (OCG) violation.</summary>
    public class OcgViolationIndicatorConverter : ValueConverter<List<TimeCardIssue>>
    {
        public OcgViolationIndicatorConverter() : base(issues => issues?.Any(i => i.Type == IssueType.OCG) == true) { }
    }

    /// <summary>Whether a time entry's issues include errors (it shows the ERROR tag).</summary>
    public class ErrorStatusIndicator : ValueConverter<List<TimeCardIssue>>
    {
        public ErrorStatusIndicator() : base(issues => HasErrors(issues)) { }

        internal static bool HasErrors(List<TimeCardIssue> issues) => issues?.Any(i => i.Type == IssueType.Errors) == true;
    }

    /// <summary>Whether a time entry is free of errors (it shows its status tag).</summary>
    public class RevertErrorStatusIndicator : ValueConverter<List<TimeCardIssue>>
    {
        public RevertErrorStatusIndicator() : base(issues => !ErrorStatusIndicator.HasErrors(issues)) { }
    }

    /// <summary>The client of a matter, as "label: name".</summary>
    public class MatterClientStringConverter : ValueConverter<Matter>
    {
        public MatterClientStringConverter() : base(matter => matter.GetMatterClientString()) { }
    }

    /// <summary>A matter, as "label: name".</summary>
    public class MatterStringConverter : ValueConverter<Matter>
    {
        public MatterStringConverter() : base(matter => matter.GetMatterString()) { }
    }

    /// <summary>The name of the user's timer category with this id; "None" without one.</summary>
    public class CategoryKeyTextConverter : ValueConverter<int?>
    {
        public CategoryKeyTextConverter() : base(id =>
            Factory.Resolve<ICategoryColorCodeService>()?.Categories?.FirstOrDefault(c => c.CategoryId == id)?.CategoryName ?? "None") { }
    }

    /// <summary>The mark of a category in the category list: a checked circle when selected, a circle otherwise.</summary>
    public class CategoryKeyColorSelectedConverter : ValueConverter<bool>
    {
        public CategoryKeyColorSelectedConverter() : base(selected => selected ? "\uF058" : "\uF111") { }
    }

    /// <summary>
    /// A code id shown as its code from the given list: the label alone, or label and description;
    /// an id not in the list is shown as it is.
    /// </summary>
    public class SelectionToStringConverter : ValueConverter<string>
    {
        public SelectionToStringConverter(IEnumerable<SmartCode> codes, bool labelOnly) : base(id =>
        {
            var code = codes?.FirstOrDefault(c => c.SelectionId == id);
            return code == null ? id : labelOnly ? code.SelectionLabel : code.SingleLabel;
        }) { }
    }
}
