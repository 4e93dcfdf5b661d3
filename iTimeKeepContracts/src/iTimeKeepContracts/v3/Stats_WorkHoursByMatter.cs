using System.Collections.Generic;

namespace iTimeKeepContracts.v3
{
    // Used to hold work hours by matter id; specified by period type and date
    // e.g. 2021 /month/ 01
    public class Stats_WorkHoursByMatter : iTimeKeepBase
    {

        /// <summary>
        /// The constructor creates empty lists so a period with no matters serializes as empty
        /// arrays rather than nulls.
        /// </summary>
        public Stats_WorkHoursByMatter()
        {
            Period = new TimePeriod();
            MatterIds = new List<string>();
            WorkHours = new List<List<decimal>>();
        }


        public TimePeriod Period { get; set; }

        /// <summary>
        /// Each matter id pairs with the WorkHours row at the same index, so the two lists must
        /// stay the same length.
        /// </summary>
        public List<string> MatterIds { get; set; }
        // matter work hours array for a particular period, startDate
        public List<List<decimal>> WorkHours { get; set; }
    }
}
