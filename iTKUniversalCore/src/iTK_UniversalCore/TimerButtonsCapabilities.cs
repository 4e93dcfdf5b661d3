 /*
  * Copies the five button-visibility flags from a TimeEntryModel once, at construction, so later
  * changes to the entry are not reflected. EnabledButtons is true only when at least one of start,
  * stop or resume is visible and both nudge and end are visible. ToString puts warning markers
  * before the flag dump when those groups disagree.
  */
 using System;
using System.Linq;

namespace iTK_UniversalCore
{
	public class TimerButtonsCapabilities
	{
		public bool StartButtonVisible { get; set; }
		public bool StopButtonVisible { get; set; }
		public bool ResumeButtonVisible { get; set; }
		public bool NudgeButtonVisible { get; set; }
		public bool EndButtonVisible { get; set; }

		/// <summary>
		/// theEntry is dereferenced directly, so it must not be null.
		/// </summary>
		public TimerButtonsCapabilities(TimeEntryModel theEntry)
		{
            StartButtonVisible = theEntry.CanStartTimer;
            StopButtonVisible = theEntry.CanStopTimer;
            ResumeButtonVisible = theEntry.CanResumeTimer;
            NudgeButtonVisible = theEntry.CanNudgeTimer;
            EndButtonVisible = theEntry.EndTimerVisible;
        }

        public bool EnabledButtons => (StartButtonVisible || StopButtonVisible || ResumeButtonVisible) && NudgeButtonVisible && EndButtonVisible;


		public override string ToString()
		{
			var display = $"[TimerButtonVisibility: StartButtonVisible={StartButtonVisible}, StopButtonVisible={StopButtonVisible}, ResumeButtonVisible={ResumeButtonVisible}, NudgeButtonVisible={NudgeButtonVisible}, EndButtonVisible={EndButtonVisible}]";

			var errors = "";

			// Truth counts true flags; for example, start and resume both visible gives 2, which
			// adds the first marker.
			if (Truth(StartButtonVisible, StopButtonVisible, ResumeButtonVisible) > 1)
			{
				errors += " ****BAD START/STOP/RESUME ";
			}

			if (NudgeButtonVisible != EndButtonVisible)
			{
				errors += " ****BAD NUDGE/END ";
			}


			return errors+display;
		}

		int Truth(params bool[] booleans)
		{
			return booleans.Count(b => b);
		}
	}

 
}
