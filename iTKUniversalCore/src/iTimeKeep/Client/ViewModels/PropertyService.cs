/*
 * Holds named settings in an in-memory dictionary, reads them back with typed defaults and, when
 * asked, pushes changed values to the server. Set stores a value and reports whether it differed
 * from the stored one. SetAndSendToServer uses that flag to decide whether to start a server save,
 * while the async variant always saves and awaits the result. Values go to the server as strings:
 * bools and ints through global-string helpers, and anything else through ToString. The extension
 * class wraps Get with a fixed key and default for each setting, and DayOfWeekFormat maps its
 * string onto a DayOfWeek.
 */
using System;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using Splat;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels
{
    public partial class PropertyService : IPropertyService
    {
        /// <summary>
        /// The only local store: every Get, Set and extension reader goes through it, and nothing
        /// in this class fills it from the server.
        /// </summary>
        private readonly CustomConcurrentDictionary<string, object> _properties;
        private readonly IAlvatiaWebApiService _alvatiaWebApiService;
        private readonly ITelemetry _telemetry;

        /// <summary>
        /// A null argument is resolved through Factory. The dictionary starts empty, so every
        /// reader returns its default until a value is Set.
        /// </summary>
        public PropertyService(ITelemetry telemetry = null, IAlvatiaWebApiService alvatiaWebApiService = null)
        {
            _telemetry = telemetry ?? Factory.Resolve<ITelemetry>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
            _properties = new CustomConcurrentDictionary<string, object>();
        }

        public void SetMatterSearchSort(string value)
        {
            // The sort name is normalized before storing, so the change check and the server save
            // use the canonical lowercase name, while telemetry receives the caller's raw value.
            bool changed =
                this.SetAndSendToServer("ITK_MatterSearchSort",
                DetermineMatterSearchSort(value));

            // Telemetry fires only when the stored value actually changed, so choosing the same
            // sort twice records one event.
            if (changed)
            {
                TrackCustomEvents.MatterSortChanged(_telemetry, value);
            }
        }

        /// <summary>
        /// Compares case-insensitively by lowercasing the input against eight known names, e.g.
        /// "MatterNameClientNumber" becomes "matternameclientnumber". Any unrecognized value, such
        /// as "byDate", falls back to "clientnamemattername", the same result as that name's own
        /// branch.
        /// </summary>
        private string DetermineMatterSearchSort(string sortValue)
        {
            sortValue = sortValue.ToLower();

            if (sortValue == "matternumberclientname".ToLower())
            {
                return "matternumberclientname";
            }
            else if (sortValue == "clientnamematternumber".ToLower())
            {
                return "clientnamematternumber";
            }
            else if (sortValue == "clientnumbermattername".ToLower())
            {
                return "clientnumbermattername";
            }
            else if (sortValue == "clientnumbermatternumber".ToLower())
            {
                return "clientnumbermatternumber";
            }
            else if (sortValue == "matternameclientname".ToLower())
            {
                return "matternameclientname";
            }
            else if (sortValue == "matternameclientnumber".ToLower())
            {
                return "matternameclientnumber";
            }
            else if (sortValue == "clientnamemattername".ToLower())
            {
                return "clientnamemattername";
            }
            else if (sortValue == "matternumberclientnumber".ToLower())
            {
                return "matternumberclientnumber";
            }
            else
            {
                return "clientnamemattername";
            }
        }

        /// <summary>
        /// A missing key yields defaultValue. A present key is cast with (T), so T must match the
        /// stored runtime type: an int stored and read as Get&lt;long&gt; throws
        /// InvalidCastException, and a stored null read as a value type throws
        /// NullReferenceException.
        /// </summary>
        public T Get<T>(string key, T defaultValue = default(T))
        {
            if (_properties.ContainsKey(key))
            {
                return (T)_properties[key];
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Stores the value locally; returns true when it differs from the stored one.
        /// </summary>
        public bool Set<T>(string key, T value)
        {
            // Static Equals treats two nulls as equal and compares boxed values by value; when the
            // value is equal, nothing is written and false is returned, so SetAndSendToServer
            // makes no server call.
            if (_properties.ContainsKey(key) && Equals(_properties[key], value))
                return false;

            // Inserts a new key or overwrites an existing one.
            _properties.AddOrUpdate(key, value);
            return true;
        }

        public bool SetAndSendToServer<T>(string key, T value, bool forPrincipal = false)
        {
            bool changed = Set(key, value);

            if (changed)
            {
                // This method does not await the save; it hands the task to FireAndForgetSilent
                // and returns the change flag before the server call finishes.
                _alvatiaWebApiService.SavePropertyValue(key, ConvertValueToString(value), forPrincipal).FireAndForgetSilent();
            }

            return changed;
        }


        /// <summary>
        /// Unlike SetAndSendToServer, this variant sends to the server even when the value is
        /// unchanged and awaits the call. A failing save therefore surfaces to the caller after the
        /// local value has already been updated.
        /// </summary>
        public async Task<bool> SetAndSendToServerAsync<T>(string key, T value, bool forPrincipal = false)
        {
            bool changed = Set(key, value);
            await _alvatiaWebApiService.SavePropertyValue(key, ConvertValueToString(value), forPrincipal);

            return changed;
        }

        /// <summary>
        /// Only boxed bool and int match the nullable "as" checks: true goes to
        /// BooleanToGlobalString and 5 to IntegerToGlobalString. A long, a double or a string such
        /// as "x" fails both checks and uses ToString.
        /// </summary>
        private string ConvertValueToString(object value)
        {
            var typedValue = value as bool?;

            if (typedValue != null)
            {
                return ((bool)typedValue).BooleanToGlobalString();
            }

            var typedValue2 = value as int?;

            if (typedValue2 != null)
            {
                return ((int)typedValue2).IntegerToGlobalString();
            }

            return value.ToString();
        }
    }

    /// <summary>
    /// Each reader is one Get call with a fixed key and default. Keys are used exactly as written,
    /// including their mixed prefixes, so a writer must Set the identical string. Reference-type
    /// readers without a default return null when the key is absent.
    /// </summary>
    public static class PropertyServiceExtensions
    {
        public static string MatterSearchSort(this IPropertyService property)
        {
            // Returns null when never set, not the fallback that DetermineMatterSearchSort
            // applies.
            return property.Get<string>("ITK_MatterSearchSort");
        }
        public static bool DefaultNewEntriesToDraft(this IPropertyService property)
        {
            return property.Get("ITK.DefaultNewEntriesToDraft", false);
        }

        public static bool AllowUserToCreateDraftEntries(this IPropertyService property)
        {
            return property.Get("ITK.AllowUserToCreateDraftEntries", false);
        }

        public static bool ForceDraftValidation(this IPropertyService property)
        {
            return property.Get("ITK.ForceDraftValidation", false);
        }

        public static bool SlideShowTutorialCompleted(this IPropertyService property)
        {
            return property.Get("ITK.SlideShowTutorialCompleted.September2018", false);
        }

        public static bool DefaultToToday(this IPropertyService property)
        {
            return property.Get("ITK.DefaultToToday", false);
        }

        public static bool DefaultToLastUsedMatter(this IPropertyService property)
        {
            return property.Get("ITK.DefaultToLastUsedMatter", false);
        }

        public static bool EnableEnvironmentSelection(this IPropertyService property)
        {
            return property.Get("ITK.EnableEnvironmentSelection", false);
        }

        public static bool AllowBulkDraftSubmit(this IPropertyService property)
        {
            return property.Get("iTK.V1Compatibility.AllowBulkDraftSubmit", false);
        }

        public static int UserVerificationTimeoutInSeconds(this IPropertyService property)
        {
            // Returns 0 when absent; a stored value must be a boxed int or the cast in Get throws.
            return property.Get("ITK.ITK_UserVerificationTimeoutInSeconds", 0);
        }

        public static string SupportPhone(this IPropertyService property)
        {
            return property.Get<string>("ITK.SupportPhone");
        }

        public static string TutorialVideoUrl(this IPropertyService property)
        {
            return property.Get<string>("ITK.TutorialVideoURL");
        }

        public static bool EnableInAppFeed(this IPropertyService property)
        {
            return property.Get("ITK.EnableInAppFeed", false);
        }

		/// <summary>
		/// Determines whether to use smart code metadata to do fill-ins
		/// </summary>
		/// <param name="property"></param>
		/// <returns><see langword="true"/>to disable, <see langword="false"/>otherwise</returns>
		public static bool DisableSmartCodes(this IPropertyService property)
		{
			return property.Get("ITK.DisableSmartCodes", false);
		}

		public static bool TimecardRecommenderEnabled(this IPropertyService property)
		{
			return property.Get("TimecardRecommender.Enabled", false);
		}

        public static bool ForceTimerSubmission(this IPropertyService property)
        {
            return property.Get("ITK.ForceTimerSubmission", false);
        }

        public static string UnassignedMatter(this IPropertyService property)
        {
            return property.Get<string>("ITK.ITKUnassignedMatter");
        }

        public static bool IsMyShortcutsSectionEnabled(this IPropertyService property)
        {
            return property.Get("MyShortcuts.UseITKShortcuts", false);
        }

        public static bool UseTimeAndBillingShortcuts(this IPropertyService property)
        {
            return property.Get("MyShortcuts.UseTimeAndBillingShortcuts", false);
        }

        public static bool AllowSmartTeamCreation(this IPropertyService property)
        {
            return property.Get("SmartTeams.AllowSmartTeamCreation", false);
        }

        public static bool AllowSelectTimeCardsToRelease(this IPropertyService property)
        {
            return property.Get("iTK.AllowReleaseTimeById", false);
        }

        public static bool AllowTemporaryMatters(this IPropertyService property)
        {
            return property.Get("TemporaryMatters.AllowTempMatters", false);
        }

        public static bool AllowTimeScoreInformation(this IPropertyService property)
        {
            return property.Get("Timescore.DisplayTimescore", false);
        }

        public static bool DisplayReleasedUnreleasedTime(this IPropertyService property)
        {
            return property.Get("ITK.DisplayReleasedCount", false);
        }

        public static bool AllowReleaseEditTimeCardsToBeDeleted(this IPropertyService property)
        {
            return property.Get("ITK.ReleaseEdit.AllowDelete", false);
        }

        #region RegionalSettings

        public static string TimeFormat(this IPropertyService property)
        {
            // The defaults for these regional settings come from Keys constants rather than
            // literals.
            return property.Get("ITK.Internationalization.HoursFormat", Keys.TimeFormats.Default);
        }

        public static string DateFormat(this IPropertyService property)
        {
            return property.Get("ITK.Internationalization.DateFormat", Keys.DateFormat.Default);
        }

        // SUNDAY / MONDAY
        public static string DayOfWeekFormatString(this IPropertyService property)
        {
            return property.Get("ITK.Internationalization.CalendarStartDay", Keys.DayOfWeekFormat.Default);
        }

        /// <summary>
        /// Matches "MONDAY" exactly and case-sensitively; any other value, including "monday" or
        /// the default, yields Sunday.
        /// </summary>
        public static DayOfWeek DayOfWeekFormat(this IPropertyService property)
        {
            if (property.DayOfWeekFormatString() == "MONDAY")
            {
                return DayOfWeek.Monday;
            }

            return DayOfWeek.Sunday;
        }

        public static string RoundingOption(this IPropertyService property)
        {
            return property.Get("ITK.RoundingSettings.RoundingOption", Keys.RoundingOptions.Default);
        }

        #endregion

        public static string Theme(this IPropertyService property)
        {
            // Unlike most string readers here, which return null or empty, this falls back to a
            // fixed theme name when unset.
            return property.Get<string>("Applications.UserTheme.ColorTheme", "SYTEZA");
        }

        public static string AvatarUrl(this IPropertyService property)
        {
            // Absent keys give an empty string, not null, here and in TimerTemplateOrder and
            // OcgBaseUrl.
            return property.Get("ITK.Avatar.URL", "");
        }

        public static string TimerTemplateOrder(this IPropertyService property)
        {
            return property.Get<string>("ITK.TimerTemplateOrder", String.Empty);
        }

        public static bool EnabledTimers(this IPropertyService property)
        {
            return property.Get("ITK.EnableTimersGrid", false);
        }

        public static bool AppTrackingPermissionDenied(this IPropertyService property)
        {
            return property.Get("Itk.AppTrackingPermissionDenied", false);
        }

        public static bool StartAndEndTime(this IPropertyService property)
        {
            return property.Get("ITK.DisplayStartEndTime.Enabled", false);
        }

        public static bool DefaultOverridesSelectionCodes(this IPropertyService property)
        {
            return property.Get ("iTK.DefaultOverridesSelectionX", false);
        }

        public static bool RemoveSubmitTicketOption(this IPropertyService property)
        {
            return property.Get("ITK.RemoveSubmitTicketOption", false);
        }

        public static string OcgBaseUrl(this IPropertyService property)
        {
            return property.Get("ITK.OCG.BaseURL", string.Empty);
        }
    }
}
