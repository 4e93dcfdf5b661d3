/*
 * Chooses the work date for a new time entry: today when the property service says to default to
 * today, otherwise the date remembered from the last entry not yet added to the server, falling
 * back to today when no date has been remembered.
 */
using System;
using iTimeKeep.Client.ViewModels;
using iTimeKeep.Client;

namespace iTK_UniversalCore
{
    public class DefaultWorkDateProvider : ITimecardDefaultValueProvider
    {
        private readonly IPropertyService _property;

        public DefaultWorkDateProvider(IPropertyService property = null)
        {
            _property = property ?? Factory.Resolve<IPropertyService>();
            // DateTime.MinValue marks that no date has been remembered yet.
            this.WorkDate = DateTime.MinValue;
        }

        private DateTime WorkDate { get; set; }

        public void SetDefaultValues(TimeEntryModel onThisEntry)
        {
            if (_property.DefaultToToday())
            {
                onThisEntry.WorkDateAsDate = DatePeriodHelper.Today();
            }
            else
            {
                if (this.WorkDate == DateTime.MinValue)
                {
                    onThisEntry.WorkDateAsDate = DatePeriodHelper.Today();
                }
                else
                {
                    onThisEntry.WorkDateAsDate = this.WorkDate;
                }
            }
        }

        public void UpdateDefaultValues(TimeEntryModel basedOnThisEntry)
        {
            // Only entries not yet on the server update the remembered date.
            if (basedOnThisEntry.NotAddedToServerYet)
            {
                this.WorkDate = basedOnThisEntry.WorkDateAsDate;
            }
        }
    }
}
