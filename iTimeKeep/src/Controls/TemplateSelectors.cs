using iTK_UniversalCore;
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;

namespace iTimeKeep
{
    /// <summary>
    /// Template of a time entry row: the running-timer row for the current timer, the row without
    /// Delete for an entry that can no longer be edited (submitted or final), else the usual row.
    /// </summary>
    public class TimeEntryTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TimeEntryTemplate { get; set; }
        public DataTemplate CanNotBeDeletedTemplate { get; set; }
        public DataTemplate TimeEntryTimerRunningTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container) =>
            !(item is TimeEntryModel entry) ? TimeEntryTemplate
            : entry.IsCurrentTimer ? TimeEntryTimerRunningTemplate
            : entry.IsEditable ? TimeEntryTemplate : CanNotBeDeletedTemplate;
    }

    /// <summary>
    /// Template of a work-day group header, or of the footer group (load more, with or without
    /// the note on older entries).
    /// </summary>
    public class TimeEntryHeaderTemplateSelector : DataTemplateSelector
    {
        public DataTemplate HeaderTemplate { get; set; }
        public DataTemplate FooterTemplate { get; set; }
        public DataTemplate FooterTemplateWithMessage { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container) =>
            item is WorkDateCollectionFooter footer ? footer.DisplayMessage ? FooterTemplateWithMessage : FooterTemplate : HeaderTemplate;
    }

    /// <summary>
    /// Template of a calendar group header (the month's summary or a week's) or of a calendar day (a
    /// missing-time day or a day of all time), by the type its stats are built as.
    /// </summary>
    public class StatsItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate MonthTemplate { get; set; }
        public DataTemplate WeekTemplate { get; set; }
        public DataTemplate MissingTimeTemplate { get; set; }
        public DataTemplate DayTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container) =>
            item is StatsItemGrouped group ? group.Summary is StatsItemWeeklyHeader ? WeekTemplate : MonthTemplate
            : item is MissingTimeStatsTime ? MissingTimeTemplate : DayTemplate;
    }

    /// <summary>Template of a dialog's body, by the kind of its DialogViewOption.</summary>
    public class DialogViewDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate MessageTemplateSelector { get; set; }
        public DataTemplate SelectionTemplateSelector { get; set; }
        public DataTemplate SelectDateTemplateSelector { get; set; }
        public DataTemplate NudgeTemplateSelector { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            switch ((item as DialogViewModel)?.DialogViewOption)
            {
                case SelectionDialogViewOption _: return SelectionTemplateSelector;
                case DateSelectionDialogViewOption _: return SelectDateTemplateSelector;
                case NudgeSelectionDialogViewOption _: return NudgeTemplateSelector;
                default: return MessageTemplateSelector;
            }
        }
    }

    /// <summary>
    /// Template of a progress dialog: a progress ring when a progress value (0 to 1) is given, an
    /// indeterminate indicator otherwise (negative, the default).
    /// </summary>
    public class DialogViewProgressDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ProgressTemplateSelector { get; set; }
        public DataTemplate ProgressIndeterminateTemplateSelector { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container) =>
            (item as DialogViewModel)?.DialogViewOption is ProgressDialogViewOption progress && progress.MaxSteps >= 0
                ? ProgressTemplateSelector : ProgressIndeterminateTemplateSelector;
    }
}
