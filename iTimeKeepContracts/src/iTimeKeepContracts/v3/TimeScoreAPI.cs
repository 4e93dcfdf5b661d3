/*
 * Score contracts at three levels of detail. TimeScoreInfo holds a user score and a group score as
 * decimals. The week, month and year wrappers hold one TimeScoreInfo per weekday, one for the
 * month, or one per calendar month, each with a ScoreDate string. Every constructor creates all
 * nested TimeScoreInfo objects, so reading Friday.UserScore on a new week object needs no null
 * check and returns 0.
 */
namespace iTimeKeepContracts.v3
{
    public class TimeScoreInfo : iTimeKeepBase
    {
        public decimal UserScore { get; set; }

        public decimal GroupScore { get; set; }

        public TimeScoreInfo()
        {
            // Both scores start at 0, which is also what any day or month that was never filled
            // reports.
            UserScore = 0;
            GroupScore = 0;
        }
    }

    public class TimeScoreInformation_Week : iTimeKeepBase
    {
        public string ScoreDate { get; set; }

        public TimeScoreInfo Monday { get; set; }

        public TimeScoreInfo Tuesday { get; set; }

        public TimeScoreInfo Wednesday { get; set; }

        public TimeScoreInfo Thursday { get; set; }

        public TimeScoreInfo Friday { get; set; }

        public TimeScoreInfo Saturday { get; set; }

        public TimeScoreInfo Sunday { get; set; }

        /// <summary>
        /// Days run from Monday to Sunday, and ScoreDate is a plain string that nothing here ties
        /// to any particular weekday.
        /// </summary>
        public TimeScoreInformation_Week()
        {
            ScoreDate = "";
            Monday = new TimeScoreInfo();
            Tuesday = new TimeScoreInfo();
            Wednesday = new TimeScoreInfo();
            Thursday = new TimeScoreInfo();
            Friday = new TimeScoreInfo();
            Saturday = new TimeScoreInfo();
            Sunday = new TimeScoreInfo();
        }

        
    }

    public class TimeScoreInformation_Month : iTimeKeepBase
    {
        public string ScoreDate { get; set; }

        public TimeScoreInfo MonthScore { get; set; }

        /// <summary>
        /// The month form carries a single score instead of per-day values.
        /// </summary>
        public TimeScoreInformation_Month()
        {
            ScoreDate = "";
            MonthScore = new TimeScoreInfo();
        }
    }

    public class TimeScoreInformation_Year : iTimeKeepBase
    {
        public string ScoreDate { get; set; }

        public TimeScoreInfo January { get; set; }

        public TimeScoreInfo February { get; set; }

        public TimeScoreInfo March { get; set; }

        public TimeScoreInfo April { get; set; }

        public TimeScoreInfo May { get; set; }

        public TimeScoreInfo June { get; set; }

        public TimeScoreInfo July { get; set; }

        public TimeScoreInfo August { get; set; }

        public TimeScoreInfo September { get; set; }

        public TimeScoreInfo October { get; set; }

        public TimeScoreInfo November { get; set; }

        public TimeScoreInfo December { get; set; }

        /// <summary>
        /// All twelve month slots are created up front, and ScoreDate starts empty as in the week
        /// and month forms.
        /// </summary>
        public TimeScoreInformation_Year()
        {
            ScoreDate = "";
            January = new TimeScoreInfo();
            February = new TimeScoreInfo();
            March = new TimeScoreInfo();
            April = new TimeScoreInfo();
            May = new TimeScoreInfo();
            June = new TimeScoreInfo();
            July = new TimeScoreInfo();
            August = new TimeScoreInfo();
            September = new TimeScoreInfo();
            October = new TimeScoreInfo();
            November = new TimeScoreInfo();
            December = new TimeScoreInfo();
        }


    }
}
