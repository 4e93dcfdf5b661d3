using System;
using System.Threading.Tasks;

namespace iTK_UniversalCore.ViewModels
{
    /// <summary>
    /// The time entry editor opened from the iOS add-time widget (AddTimeWidgetService). It is
    /// shown with EditTimePage; at startup it becomes the main page and the navigation queue waits
    /// on it. However the editor closes (save, cancel, delete), the queue then continues with
    /// the next startup step, which ends on the home page.
    /// </summary>
    public class AddTimeWidgetViewModel : EditTimeViewModel
    {
        private Func<Task> _next;

        /// <summary>
        /// next is the queue continuation; null when the widget link is handled on resume, in
        /// which case the editor is pushed over the running app and simply pops.
        /// </summary>
        public AddTimeWidgetViewModel(TimeEntryModel theEntry, Func<Task> next) : base(theEntry)
        {
            _next = next;
        }

        /// <summary>
        /// Every way out of the editor pops this view, and PopView runs this first. The
        /// continuation is taken and cleared so it runs only once.
        /// </summary>
        protected override async Task ExecuteBeforePopViewHandler()
        {
            await base.ExecuteBeforePopViewHandler();

            var next = _next;
            _next = null;
            if (next != null)
                await next();
        }
    }
}
