/*
 * Date entity with the date type key; ToString prints year-month-day with zero padding and drops
 * the time of day.
 */
using System;

namespace iTimeKeepContracts.v3.NLP
{
    public class DateEntity: EntityBase
    {
        public DateTime Date {get;set; }

        public override string GetEntityType()
        {
            return EntityTypes.date;
        }

        public override string ToString()
        {
            return Date.ToString("yyyy-MM-dd");
        }
    }
}
