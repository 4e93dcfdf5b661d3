/*
 * Defines the livestream event payloads and their name constants. Each event class derives from
 * LivestreamEventBase, whose name field holds one of the LivestreamEvents constants.
 * Categories.DetermineEventCategory maps that name to timecard or clock through a static table and
 * returns uncategorized for anything else. Timecard created and updated events carry a full
 * TimecardData body with codes and narrative stats, while deleted, aliased and renamed events
 * carry only ids. Clock ticks come in a per-user form and a per-subscription form.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace iTimeKeepContracts.v3.Livestream
{
    /// <summary>
    /// Livestream event definitions
    /// </summary>
    public class LivestreamEventBase
    {
        public string id { get; set; }
        public string api_key { get; set; }
        public string name { get; set; }
        /// <summary>
        /// Times are plain strings here, so their format is set by whoever fills them.
        /// </summary>
        public string time { get; set; }
        public string user_id { get; set; }
        public int user_time_offset { get; set; }
        public string source { get; set; }
        public string extra_data { get; set; }
    }

    public class TimecardData
    {
        public String time_id { get; set; }
        public String time_created { get; set; }
        public String work_date { get; set; }
        /// <summary>
        /// A decimal keeps fractional hours such as 0.1 exact, unlike double.
        /// </summary>
        public Decimal work_hours { get; set; }
        /// <summary>
        /// billable and vacation are strings, not bools, so their values follow whatever the
        /// producer writes.
        /// </summary>
        public string billable { get; set; }
        public string vacation { get; set; }
        public string tk_id { get; set; }
        public string tk_initials { get; set; }
        public string tk_loc { get; set; }
        public string tk_title { get; set; }
        public string tk_area { get; set; }
        public string cli_id { get; set; }
        public string cli_number { get; set; }
        public string cli_group { get; set; }
        public string mat_id { get; set; }
        public string mat_number { get; set; }
        public string mat_group { get; set; }
        public string mat_loc { get; set; }
        public string mat_area { get; set; }
        public string mat_billable { get; set; }
        public String narrative { get; set; }
        public string sourceEnvironment { get; set; }
        public WorkDescriptionStats narrative_stats { get; set; }
        public List<TimecardCode> codes { get; set; }
        /// <summary>
        /// The attribute pins the JSON key to lowercase to match the snake_case fields around it,
        /// while the C# name stays PascalCase.
        /// </summary>
        [JsonProperty("phantom")]
        public bool Phantom { get; set; }
        [JsonProperty("status")]
        public String Status { get; set; }
        public string currency { get; set; }
        public string billingtimekeeper { get; set; }
        public string biller { get; set; }
        /// <summary>
        /// Nothing here ties total_fee to work_hours times hourly_rate; each is set on its own.
        /// </summary>
        public decimal hourly_rate { get; set; }
        public decimal total_fee { get; set; }
    }
    public class TimecardCode : iTimeKeepBase
    {
        /// <summary>
        /// Lists the same eight values, in the same order, as the nested kinds constants; keep the
        /// two in step when adding a kind.
        /// </summary>
        public static String[] Kinds = { "task", "activity", "phase", "location", "tax", "billable", "vacation", "other" };
        public class kinds
        {
            public const string task = "task";
            public const string activity = "activity";
            public const string phase = "phase";
            public const string location = "location";
            public const string tax = "tax";
            public const string billable = "billable";
            public const string vacation = "vacation";
            public const string other = "other";

            
        }
        public string kind { get; set; }
        public string name { get; set; }
        public string value { get; set; }
    }

    public class WorkDescriptionStats : iTimeKeepBase
    {
        public int char_count { get; set; }
        public int word_count { get; set; }
        public string warning_chars { get; set; }
        public string crc { get; set; }
    }


    public class timecard_event_with_full_data : LivestreamEventBase
    {
        /// <summary>
        /// Starts as an empty TimecardData, so created and updated events have a body unless one is
        /// explicitly set to null.
        /// </summary>
        public TimecardData data { get; set; } = new TimecardData();
    }


    /// <summary>
    /// Adds nothing to the base; created and updated events differ only by type and by the name
    /// value.
    /// </summary>
    public class timecard_created : timecard_event_with_full_data
    {

    }

    public class timecard_updated : timecard_event_with_full_data
    {

    }
    /// <summary>
    /// A deletion carries only the id, with no TimecardData.
    /// </summary>
    public class timecard_deleted : LivestreamEventBase
    {
        public string time_id { get; set; }

    }

    public class timecard_aliased : LivestreamEventBase
    {
        public string time_id { get; set; }
        /// <summary>
        /// alias is a realm_id, pairing a realm string with an id string.
        /// </summary>
        public realm_id alias { get; set; }
    }

    public class realm_id
    {
        public string realm { get; set; }
        public string id { get; set; }
    }

    public class timecard_renamed : LivestreamEventBase
    {
        public string time_id { get; set; }
        /// <summary>
        /// Carries both the old id and the new id of the timecard.
        /// </summary>
        public string time_id_new { get; set; }
    }


    public class invalid_event : LivestreamEventBase 
    {

    }

    public class clock_tick : LivestreamEventBase
    {
        /// <summary>
        /// hour is a plain int with no range check.
        /// </summary>
        public int hour { get; set; }


    }

    /// <summary>
    /// clock_tick itself has no name constant or category entry; only its user and subscription
    /// forms have them.
    /// </summary>
    public class clock_tick_user : clock_tick
    {
        public string email { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string local_user_time { get; set; }
    }

    public class clock_tick_subscription : clock_tick
    {
        public string subscription_name { get; set; }
        public string local_subscription_time { get; set; }
    }


    public class LivestreamEvents {
        public class Categories
        {
            public const string timecard = "timecard";
            public const string clock = "clock";
            /// <summary>
            /// Keys are the event name constants below, and the values equal the timecard and clock
            /// constants above; add any new event name here or it will come out uncategorized.
            /// </summary>
            static Dictionary<string, string> CategoryMap = new Dictionary<string, string>()
            {
                { LivestreamEvents.timecard_created, "timecard" },
                { LivestreamEvents.timecard_updated, "timecard" },
                { LivestreamEvents.timecard_deleted, "timecard" },
                { LivestreamEvents.timecard_aliased, "timecard" },
                { LivestreamEvents.timecard_renamed, "timecard" },
                { LivestreamEvents.clock_tick_user, "clock" },
                { LivestreamEvents.clock_tick_subscription, "clock" },
            };

            /// <summary>
            /// The lookup is exact and case-sensitive on theEvent.name: "timecard_renamed" gives
            /// timecard, and "clock_tick" gives uncategorized. A null event, or a null name
            /// (through TryGetValue), throws instead of falling back to the default.
            /// </summary>
            public static string DetermineEventCategory(LivestreamEventBase theEvent)
            {
                string category = null;
                if(CategoryMap.TryGetValue(theEvent.name, out category))
                {
                    return category;
                }

                return "uncategorized";
            }
        }

        /// <summary>
        /// Each value equals the name of the matching event class.
        /// </summary>
        public const string timecard_created = "timecard_created"; 
        public const string timecard_updated = "timecard_updated";
        public const string timecard_deleted = "timecard_deleted"; 
        public const string timecard_aliased = "timecard_aliased";
        public const string timecard_renamed = "timecard_renamed";

        public const string clock_tick_user = "clock_tick_user";
        public const string clock_tick_subscription = "clock_tick_subscription";
    }

}
