/*
 * Keeps an entry's start time, end time and work hours consistent. CalculateStartEnd checks the
 * entry, fills a missing end from the hours, measures and rounds the span and writes it back
 * unless the hours were entered independently; ChangeWorkHours moves one end to fit new hours.
 * CanExecuteStartEnd and IsChangeWorkHoursAllowed run matching checks without changing the entry,
 * the first returning false and the second throwing.
 */
using System;
using System.Threading.Tasks;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels.Extensions;
using iTimeKeep.Client.ViewModels.Model.Exceptions.StartAndEndTime;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels.Services.StartEndTimeEntry
{
    public class StartEndTimeEntryService : IStartEndTimeEntryService
    {
        private readonly IRoundingService _roundingService;

        public StartEndTimeEntryService(IRoundingService roundingService = null)
        {
            _roundingService = roundingService ?? Factory.Resolve<IRoundingService>();
        }

        /// <summary>
        /// Missing times pass; only an end before the start or negative hours return false.
        /// </summary>
        public bool CanExecuteStartEnd(DateTime? startTime, DateTime? endTime, decimal workHours)
        {
            if (endTime.HasValue && startTime.HasValue)
            {
                if (startTime > endTime)
                {
                    return false;
                }
            }

            if (workHours < 0)
            {
                return false;
            }

            return true;
        }

        public async Task<TimeSpan> CalculateStartEnd(TimeEntryModel timeEntryModel)
        {
            // Checks run in this order, so no end time with zero hours throws this before anything
            // else is tested.
            if (timeEntryModel.EndTime == null && timeEntryModel.WorkHours == 0)
            {
                throw new EndTimeNotDefinedException();
            }

            if (timeEntryModel.EndTime != null && timeEntryModel.StartTime > timeEntryModel.EndTime)
            {
                throw new StartTimeGreaterThatEndTimeException();
            }

            if (timeEntryModel.WorkHours < 0)
            {
                throw new NegativeForWorkHoursException();
            }

            if (timeEntryModel.EndTime == null && timeEntryModel.WorkHours > 0)
            {
                // Example: start 9:00 with 1.5 hours and no end gives an end of 10:30.
                timeEntryModel.EndTime = timeEntryModel.StartTime + TimeSpan.FromHours((double)timeEntryModel.WorkHours);
            }

            var workHours = await SubtractStartAndEndTime(timeEntryModel);

            var value = (decimal)workHours.TotalHours;
            // Rounding for the entry's matter changes only the decimal copy; the unrounded
            // TimeSpan is still returned.
            _roundingService.TryRounding(ref value, timeEntryModel.TheMatter);

            // Hours of 1.5 on a 9:00 to 11:00 entry count as detached and are kept; zero hours or
            // hours equal to the exact span are overwritten.
            if (!WorkHoursHasDetached(timeEntryModel.StartTime, timeEntryModel.EndTime, timeEntryModel.WorkHours))
            {
                timeEntryModel.WorkHours = value;
            }
            
            return workHours;
        }

        public Task<TimeSpan> ChangeWorkHours(TimeEntryModel timeEntryModel, decimal workHoursChanged)
        {
            if (timeEntryModel.StartTime != null)
            {
                // A negative workHoursChanged, such as -1, puts the end before the start and
                // throws here.
                if (timeEntryModel.StartTime > timeEntryModel.StartTime.GetValueOrDefault().Add(TimeSpan.FromHours((double)workHoursChanged)))
                {
                    throw new StartTimeGreaterThatEndTimeException();
                }

                // EndTime is computed from workHoursChanged, which then replaces the current
                // WorkHours.
                timeEntryModel.EndTime = timeEntryModel.StartTime + TimeSpan.FromHours((double)workHoursChanged);
                timeEntryModel.WorkHours = workHoursChanged;
            }
            else if (timeEntryModel.EndTime != null)
            {
                // With only an end time, the start moves instead: end 17:00 and 2 hours give a
                // start of 15:00.
                timeEntryModel.StartTime = timeEntryModel.EndTime - TimeSpan.FromHours((double)workHoursChanged);
                timeEntryModel.WorkHours = workHoursChanged;
            }

            return SubtractStartAndEndTime(timeEntryModel);
        }

        public Task<bool> IsChangeWorkHoursAllowed(TimeEntryModel timeEntryModel, decimal workHoursChanged)
        {
            if (timeEntryModel.StartTime != null)
            {
                if (timeEntryModel.StartTime > timeEntryModel.StartTime.GetValueOrDefault().Add(TimeSpan.FromHours((double)workHoursChanged)))
                {
                    throw new StartTimeGreaterThatEndTimeException();
                }
            }

            return Task.FromResult(true);
        }

        private static Task<TimeSpan> SubtractStartAndEndTime(TimeEntryModel timeEntryModel)
        {
            return Task.FromResult(timeEntryModel.SubtractStartAndEndTime());
        }

        private bool WorkHoursHasDetached(DateTime? startTime, DateTime? endTime, decimal workHours)
        {
            if (workHours == 0) return false;
            // A missing time falls back to DateTime's default, and the span is compared exactly as
            // decimal hours.
            return (decimal)((endTime ?? default(DateTime)) - (startTime ?? default(DateTime))).TotalHours != workHours;
        }
    }
}
