/*
 * Represents one time entry exchanged through Newtonsoft.Json. It carries the owner, matter, work
 * date and description, optional start and end times, hours, ten selection ids with display texts,
 * five free-text values, billing flags, metadata, extensions and an optional category. The
 * constructor gives every string an empty value, sets Billable to true and creates Metadata.
 * HummingbirdExtensions and CategoryId are not assigned and stay null.
 */
using System;
using Newtonsoft.Json;
using iTimeKeepContracts.v3.converters;

namespace iTimeKeepContracts.v3
{
    public class TimeEntry : iTimeKeepBase
    {
        public string TimeEntryId { get; set; }

        public int OwnerUserId { get; set; }

        public string MatterId { get; set; }

        public string WorkDate { get; set; } //utc

        public string WorkDescription { get; set; }

        /// <summary>
        /// The attribute passes the format yyyy-MM-ddTHH:mm:ss.fffZ to
        /// CustomJsonDateTimeConverter's constructor. That format has three fractional digits, so
        /// 14:05:09.25 on a given day is written as ...T14:05:09.250Z. The property is nullable, so
        /// it can also hold no time at all.
        /// </summary>
        [JsonConverter(typeof(CustomJsonDateTimeConverter), "yyyy-MM-ddTHH:mm:ss.fffZ")]
        public DateTime? StartTime { get; set; }  // local (if this timecard is within the subscription's timezone bucket), otherwise utc

        /// <summary>
        /// EndTime uses the same converter and the same format string as StartTime.
        /// </summary>
        [JsonConverter(typeof(CustomJsonDateTimeConverter), "yyyy-MM-ddTHH:mm:ss.fffZ")]
        public DateTime? EndTime { get; set; }  // local (if this timecard is within the subscription's timezone bucket), otherwise utc

        public decimal WorkHours { get; set; }

        /// <summary>
        /// SelectionId0 to SelectionId9 hold the chosen ids, and each has a matching _Display
        /// property below with the same index.
        /// </summary>
        public string SelectionId0 { get; set; }

        public string SelectionId1 { get; set; }

        public string SelectionId2 { get; set; }

        public string SelectionId3 { get; set; }

        public string SelectionId4 { get; set; }

        public string SelectionId5 { get; set; }

        public string SelectionId6 { get; set; }

        public string SelectionId7 { get; set; }

        public string SelectionId8 { get; set; }

        public string SelectionId9 { get; set; }

        public string SelectionId0_Display { get; set; }

        public string SelectionId1_Display { get; set; }

        public string SelectionId2_Display { get; set; }

        public string SelectionId3_Display { get; set; }

        public string SelectionId4_Display { get; set; }

        public string SelectionId5_Display { get; set; }

        public string SelectionId6_Display { get; set; }

        public string SelectionId7_Display { get; set; }

        public string SelectionId8_Display { get; set; }

        public string SelectionId9_Display { get; set; }

        public string FreeText0 { get; set; }

        public string FreeText1 { get; set; }

        public string FreeText2 { get; set; }

        public string FreeText3 { get; set; }

        public string FreeText4 { get; set; }

        public string TimerTemplateAlias { get; set; }

        public bool Billable { get; set; }

        public bool Accountable { get; set; }

        /// <summary>
        /// Metadata is created in the constructor, while HummingbirdExtensions is left null.
        /// </summary>
        public TimeEntryMetadata Metadata { get; set; }

        public TimeEntryHummingbirdExtensions HummingbirdExtensions { get; set; }

        /// <summary>
        /// CategoryId is nullable and not set by the constructor, so it stays null until assigned.
        /// </summary>
        public int? CategoryId { get; set; }

        public TimeEntry()
        {
            TimeEntryId = "";
            OwnerUserId = 0;
            MatterId = "";
            WorkDate = "";
            WorkDescription = "";
            WorkHours = 0;
            SelectionId0 = "";
            SelectionId1 = "";
            SelectionId2 = "";
            SelectionId3 = "";
            SelectionId4 = "";
            SelectionId5 = "";
            SelectionId6 = "";
            SelectionId7 = "";
            SelectionId8 = "";
            SelectionId9 = "";
            SelectionId0_Display = "";
            SelectionId1_Display = "";
            SelectionId2_Display = "";
            SelectionId3_Display = "";
            SelectionId4_Display = "";
            SelectionId5_Display = "";
            SelectionId6_Display = "";
            SelectionId7_Display = "";
            SelectionId8_Display = "";
            SelectionId9_Display = "";
            FreeText0 = "";
            FreeText1 = "";
            FreeText2 = "";
            FreeText3 = "";
            FreeText4 = "";
            TimerTemplateAlias = "";
            // Billable defaults to true, while Accountable is never assigned and keeps false.
            Billable = true;
            Metadata = new TimeEntryMetadata();
        }
    }
}
