/*
 * Request and user payload shapes for a user-tracking and campaign-trigger HTTP API, laid out for
 * JSON through Newtonsoft.Json. Callers build a TrackUsersRequest with an app group id, then fill
 * its attributes list with AppBoyUserBase subclasses and its events list with UserEvent items.
 * APICampaignTrigger carries per-recipient properties for one campaign. Both user-bearing base
 * types, AppBoyUserBase and APICampaignRecipient, take an int id and store it as a string. User
 * fields build up by inheritance: AppBoyUser adds profile fields, AppBoyLicensedUser adds role
 * flags, and AppBoySubscriptionUser adds subscription and practice details.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace iTimeKeepContracts.v3.AppBoy
{
    public class AppBoyRequestBase
    {
           /// <summary>
           /// Sent with every request derived from this base; the constructor stores it unchecked,
           /// so a null id passes through.
           /// </summary>
           public string app_group_id { get; set; }

           public AppBoyRequestBase(string app_group_id)
           {
                this.app_group_id = app_group_id;
           }
    }

    public class AppBoyUserBase
    {
        public string external_id { get; set; }
        /// <summary>
        /// The base constructor sets this to false; AppBoyUserAttributes_ResetToday and UserEvent
        /// switch it to true.
        /// </summary>
        public bool _update_existing_only { get; set; } //this is documented as optional, but adds user if set to false for unkown users

        public AppBoyUserBase(int external_id) //Track Users request was nondeterministic, so we go int to string here
        {
            // The int is converted here once, so every subclass sends its id as text, e.g. 42
            // becomes "42".
            this.external_id = external_id.ToString();
            this._update_existing_only = false; //defaults to false
        }

    }

    public class TrackUsersRequest : AppBoyRequestBase
    {
        /// <summary>
        /// Typed as the base class so one list can hold any user subclass; Newtonsoft.Json writes
        /// the runtime type's properties, so subclass fields such as first_name are still included.
        /// </summary>
        public List<AppBoyUserBase> attributes { get; set; }

        public List<UserEvent> events { get; set; }

        public TrackUsersRequest(string app_group_id) : base(app_group_id)
        {
            // Both lists start empty rather than null, so callers can Add without a check.
            attributes = new List<AppBoyUserBase>();
            events = new List<UserEvent>();
        }
    }

    public class AppBoyUser : AppBoyUserBase
    {
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string email { get; set; }
        public string phone { get; set; }
        public string postalCode { get; set; }
        public string country { get; set; }
        /// <summary>
        /// Non-nullable; if the caller never sets it, it holds DateTime.MinValue.
        /// </summary>
        public DateTime createdAt { get; set; }

        public AppBoyUser(int external_id) : base(external_id)
        {
            
        }
    }

    public class AppBoyLicensedUser : AppBoyUser
    {
        public AppBoyLicensedUser(int external_id) : base(external_id)
        {

        }
        /// <summary>
        /// Each role flag is false unless the caller sets it.
        /// </summary>
        public bool IsLicensed { get; set; }
        public bool IsTimekeeper { get; set; }
        public bool IsAssistant { get; set; }
        public bool IsAdministrator { get; set; }
        public bool IsThriveTimekeeper { get; set; }
    }

    public class AppBoySubscriptionUser : AppBoyLicensedUser
    {
        public int SubscriptionId { get; set; }
        public string SubscriptionName { get; set; }
        public string BackendSystemId { get; set; }

        /// <summary>
        /// Written under the dotted key given here instead of the property name; the dot is part of
        /// one flat key, not a nested object.
        /// </summary>
        [JsonProperty(PropertyName = "SystemInfo.SystemLabel")]
        public string SystemLabel { get; set; }

        public string Title { get; set; }
        public string PracticeArea { get; set; }
        public string LocationName { get; set; }
        public string Title_External { get; set; }
        public string PracticeArea_External { get; set; }
        public string Initials { get; set; }

        public AppBoySubscriptionUser(int external_id) : base(external_id)
        {

        }

    }

    //AppBoy will reset hours/timecards on the user attributes from all-day events
    public class AppBoyUserAttributes_ResetToday : AppBoyUserBase
    {
        public AppBoyUserAttributes_ResetToday(int external_id) : base(external_id) 
        {
            // Runs after base(external_id) has stored false, so this type ends up with true.
            this._update_existing_only = true;
        }

        /// <summary>
        /// Kept as a string, so the caller picks the date format.
        /// </summary>
        public string Today_Date { get; set; }
        public decimal Today_SavedHours { get; set; }
        public int Today_SavedTimecards { get; set; }
        public decimal Today_IncompleteHours { get; set; }
        public int Today_IncompleteTimecards { get; set; }
        public decimal Today_ErrorHours { get; set; }
        public int Today_ErrorTimecards { get; set; }
        public int Today_TimerTimecards { get; set; }

    } 

        /// <summary>
        /// this class represents a custom event in AppBoy.  These events are used to better target campaigns.
        /// The properties of the individual events are what is reported in campaign reporting.  
        /// See AppBoy.cs SDK for additional information on the events.
        /// </summary>
    public class UserEvent : AppBoyUserBase
    {
        /// <summary>
        /// userId goes through the base int-to-string conversion, and properties starts as an empty
        /// dictionary ready for Add.
        /// </summary>
        public UserEvent(int userId, string eventName) : base(userId)
        {
            name = eventName;
            properties = new Dictionary<string, object>();
            this._update_existing_only = true;
        }

        public string name { get; set; }
        /// <summary>
        /// Not set by the constructor; it stays null unless the caller fills it.
        /// </summary>
        public string time { get; set; }
        public Dictionary<string, object> properties { get; set;  }
    }

    public class APICampaignTrigger : AppBoyRequestBase 
    {
        public string campaign_id { get; set; }
        public Dictionary<string, object> trigger_properties { get; set; }

        public List<APICampaignRecipient> recipients { get; set; }
        public bool broadcast { get; set; }


        /// <summary>
        /// A trigger built here starts with broadcast off, no recipients and no trigger properties
        /// until the caller adds them.
        /// </summary>
        public APICampaignTrigger(string app_group_id, string campaign_id) : base(app_group_id)
        {
            this.campaign_id = campaign_id;
            this.trigger_properties = new Dictionary<string, object>();
            this.recipients = new List<APICampaignRecipient>();
            this.broadcast = false;
        }
    }

    public class APICampaignRecipient
    {
        public string external_user_id { get; set; }
        public Dictionary<string, object> trigger_properties { get; set; }



        /// <summary>
        /// Mirrors AppBoyUserBase: the int id is stored in string form, and the per-recipient
        /// trigger_properties starts empty.
        /// </summary>
        public APICampaignRecipient(int userId)
        {
            this.external_user_id = userId.ToString();
            this.trigger_properties = new Dictionary<string, object>();
        }

    }

}
