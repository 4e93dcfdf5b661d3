/*
 * Wraps a timer controller for time entries. EndTimer awaits the stop, converts the elapsed time
 * to work hours rounded up to the matter's billing unit, and calls SetTimer(0). The start, stop,
 * nudge and reset calls are fired without awaiting, and their errors are handled by
 * FireAndForgetWithErrors.
 */
using System;
using System.Threading.Tasks;
using iTimeKeepContracts.v3;
using iTK_UniversalCore;
using iTK_UniversalCore.Controllers;

namespace iTimeKeep.Client.ViewModels
{
    public class WidgetTimerService : IWidgetTimerService
    {
        private readonly ITimerController _timerController;

        public WidgetTimerService(ITimerController? timerController = null)
        {
            _timerController = timerController ?? Factory.Resolve<ITimerController>();
        }
        
        public async Task EndTimer(TimeEntryModel theEntry)
        {
            await _timerController.StopTimerAsync(theEntry);
            
            // Work hours are computed from the timer total before SetTimer(0) is called.
            theEntry.WorkHours = CalculateWorkHoursFromTimer(theEntry, theEntry.TheMatterConstraints);
            theEntry.SetTimer(0);
            
            // Ending the timer takes a Draft entry out of draft saving.
            if (theEntry.Status == "Draft")
                theEntry.ToBeSavedAsDraft = false;
            
            theEntry.RequestRefreshTimerButtons();
        }

        public int NudgeTimer(int nudgeAmountInMinutes, TimeEntryModel theEntry)
        {
            // Example: a nudge of 5 minutes becomes 300000 ms; a nudge of 0 resets the timer
            // instead of nudging it.
            int nudgeAmountInMS = nudgeAmountInMinutes * 60 * 1000;
            // If nudge value is zero, we will reset the timer...
            if (nudgeAmountInMS == 0)
                _timerController.ResetTimerAsync(theEntry).FireAndForgetWithErrors();
            else
                _timerController.NudgeTimerAsync(theEntry, nudgeAmountInMS).FireAndForgetWithErrors();

            return nudgeAmountInMS;
        }
        
        public void StartTimer(TimeEntryModel theEntry)
        {
            // A null entry is ignored, so nothing is started or stopped.
            if (theEntry != null)
                _timerController.StartTimerAsync(theEntry).FireAndForgetWithErrors();
        }

        public void StopTimer(TimeEntryModel theEntry)
        {
            if (theEntry != null)
                _timerController.StopTimerAsync(theEntry).FireAndForgetWithErrors();
        }
        
        /// <summary>
        /// The default unit is 36 seconds (a hundredth of an hour). It becomes 360 when only tenths
        /// are forced and 900 when only quarters are forced; if both flags are set, it stays at 36.
        /// </summary>
        private decimal CalculateWorkHoursFromTimer(TimeEntryModel theEntry, MatterConstraints theMatterConstraints)
        {
            var numberOfSecondsElapsed = (int)theEntry.TotalTimerRunningTimeInMs / 1000;
            var numberOfSecondsInTheBillingUnit = 36;
            
            if (theMatterConstraints != null && theMatterConstraints.Force10thsOfHour && !theMatterConstraints.Force4thsOfHour)
                numberOfSecondsInTheBillingUnit = 36 * 10;

            if (theMatterConstraints != null && theMatterConstraints.Force4thsOfHour && !theMatterConstraints.Force10thsOfHour)
                numberOfSecondsInTheBillingUnit = 900;
                
            // Compute the seconds in the unit...
            var numberOfSecsInUnits = (numberOfSecondsElapsed / numberOfSecondsInTheBillingUnit) * numberOfSecondsInTheBillingUnit;

            var numberOfSecondsAtTheBottom = 0;
            var numberOfSecondsRemaining = numberOfSecondsElapsed % numberOfSecondsInTheBillingUnit;
            if (numberOfSecondsRemaining > 0)
                numberOfSecondsAtTheBottom = numberOfSecondsInTheBillingUnit;

            return (decimal)(numberOfSecsInUnits + numberOfSecondsAtTheBottom) / (60 * 60);
        }
    }
}
