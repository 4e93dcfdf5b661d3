/*
 * Loaders that each fetch one kind of settings data from the web service and copy it into shared
 * app state: the property service, `SettingsApp.Current()`, the delegation manager, the EULA
 * service and others. Each class implements `IProperty`, whose `LoadProperty` returns a
 * `GenericError`. When the service reports an error status, the loader returns that status before
 * it writes any app state. `PropertyAlvatiaProperties` does the most work. It builds a list of
 * property names, fetches their values in one call, stores them, checks device access for
 * restricted subscriptions, and then switches telemetry on or off. Any constructor argument left
 * null is resolved from `Factory`.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElvaVik.iTimeKeep.WebServices;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;
using Newtonsoft.Json;
using Splat;

namespace iTK_UniversalCore
{
    /// <summary>
    /// Loads the main batch of named settings. The list of names built in
    /// SetPropertiesToLoadFromServer and the reads in SavePropertyValuesInAppState must stay in
    /// step, because a name that is read but never requested falls back to its default.
    /// </summary>
    public class PropertyAlvatiaProperties : IProperty, IEnableLogger
    {
        private readonly IAlvatiaWebApiService _alvatiaWebApiService;
        private readonly IDeviceRegistrationService _deviceRegistrationService;
        private readonly IDelegationManager _delegationManager;
        private readonly IEulaService _eulaService;
        private readonly IPropertyService _property;
        private readonly IMessageManager _messageManager;
        private readonly ISubscriptionService _subscriptionService;
        private readonly ITelemetry _telemetry;
        private readonly DeviceContext _deviceContext;
        private readonly ISystemNotificationService _systemNotificationService;
        private readonly IOCGService _ocgService;


        /// <summary>
        /// Callers may pass any subset of the dependencies. Each one left null is resolved from
        /// Factory here, once, when the object is constructed.
        /// </summary>
        public PropertyAlvatiaProperties(IPropertyService property = null, IEulaService eulaService = null,
            IDelegationManager delegationManager = null, IDeviceRegistrationService deviceRegistrationService = null,
            IAlvatiaWebApiService alvatiaWebApiService = null, IMessageManager messageManager = null,
            ISubscriptionService subscriptionService = null, ITelemetry telemetry = null, DeviceContext deviceContext = null,
            ISystemNotificationService systemNotificationService = null, IOCGService ocgService = null)
        {
            _property = property ?? Factory.Resolve<IPropertyService>();
            _eulaService = eulaService ?? Factory.Resolve<IEulaService>();
            _delegationManager = delegationManager ?? Factory.Resolve<IDelegationManager>();
            _deviceRegistrationService = deviceRegistrationService ?? Factory.Resolve<IDeviceRegistrationService>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
            _messageManager = messageManager ?? Factory.Resolve<IMessageManager>();
            _subscriptionService = subscriptionService ?? Factory.Resolve<ISubscriptionService>();
            _telemetry = telemetry ?? Factory.Resolve<ITelemetry>();
            _deviceContext = deviceContext ?? Factory.Resolve<DeviceContext>();
            _systemNotificationService = systemNotificationService ?? Factory.Resolve<ISystemNotificationService>();
            _ocgService = ocgService ?? Factory.Resolve<IOCGService>();
        }


        /// <summary>
        /// Returns, in order of checking: the fetch status if it is an error, the access-check
        /// error if there is one, or else the access-check result. On the normal path that result
        /// is an OK response. Telemetry is only updated when both steps succeed.
        /// </summary>
        public async Task<GenericError> LoadProperty()
        {
            this.Log().Debug($"Loading properties for {LoadCoordinator.LoadType.Properties}");

            // This must run before the fetch. The same version-property name and training-message
            // keys are needed again to read the values back out of the response.
            var (propertyNamesToLoad, trainingMessages, latestVersionName) = this.SetPropertiesToLoadFromServer();

            var propertiesResponse = await _alvatiaWebApiService.GetPropertyValues(propertyNamesToLoad, false);

            // Inform system notification service about any status code
            _systemNotificationService.RegisterServiceResponse(propertiesResponse.Status);

            // Returning here skips storing values, the restricted-access check and the telemetry
            // toggle, so the app state from any earlier load stays in place.
            if (iTimeKeepUtils.IsError(propertiesResponse.Status))
            {
                return propertiesResponse.Status;
            }


            // Save property values in apps state
            this.SavePropertyValuesInAppState(propertiesResponse, latestVersionName, trainingMessages);


            // These two names are requested only for restricted subscriptions. Otherwise they read
            // as empty strings, and CheckRestrictedAccess returns OK before it uses them.
            var restrictedResourceURL = propertiesResponse.ReadStringFromProperties("Core.RestrictedSubscription.ResourceURL", "");
            var restrictedResourceContent = propertiesResponse.ReadStringFromProperties("Core.RestrictedSubscription.ExpectedContent", "");

            var verificationResult = await CheckRestrictedAccess(restrictedResourceURL, restrictedResourceContent);
            if (iTimeKeepUtils.IsError(verificationResult))
            {
                return verificationResult;
            }

            // This is read after the access check, so a failed check leaves telemetry in whatever
            // state it already had.
            var disableTelemetry = propertiesResponse.ReadBoolFromProperties("ITK.DisableTelemetry", false);
            this.DisableTelemetry(disableTelemetry);

            return verificationResult;

        }

        /// <summary>
        /// Builds the request list in this order: the fixed names, then the two
        /// restricted-subscription names when they apply, then the names derived from each training
        /// message, then the platform's latest-version name, then the two OCG entries. The training
        /// keys and the version name are returned as well, so the caller can read the matching
        /// values.
        /// </summary>
        private (List<string> propertyNamesToLoad, List<string> trainingMessages, string latestVersionName)
            SetPropertiesToLoadFromServer()
        {
            // Properties we want to load
            var propertyNamesToLoad = new List<string>
            {
                "ITK_DaysToGetEntriesFor",
                "ITK_GetEntriesForFutureDays",
                "ITK_MatterSearchSort",
                "ITK.DefaultNewEntriesToDraft",
                "ITK.AllowUserToCreateDraftEntries",
                "ITK.ForceDraftValidation",
                "ITK.SlideShowTutorialCompleted.September2018",
                "ITK.DefaultToToday",
                "ITK.DefaultToLastUsedMatter",
                "ITK.EnableEnvironmentSelection",
                "iTK.V1Compatibility.AllowBulkDraftSubmit",
                "ITK.SupportPhone",
                "ITK.ITK_UserVerificationTimeoutInSeconds",
                "ITK.ITK_RequireDeviceRegistration",
                "ITK.TutorialVideoURL",
                "ITK.DisableTelemetry",
                "ITK.EnableInAppNotifications",
                "ITK.EnableInAppFeed",
                "ITK.EnableRealTimeMessaging",
                "ITK.DisableSmartCodes",
                "iTK.Telemetry.Providers.Segment.Enabled",
                "iTK.EULA.AgreementVersion",
                "iTK.EULA.AcceptedVersion",
                "iTK.Delegation.Enabled",
                "iTK.Delegation.DefaultPrincipalId",
                "TimecardRecommender.Enabled",
                "ITK.ForceTimerSubmission",
                "ITK.ITKUnassignedMatter",
                "MyShortcuts.UseITKShortcuts",
                "MyShortcuts.UseTimeAndBillingShortcuts",
                "SmartTeams.AllowSmartTeamCreation",
                "iTK.AllowReleaseTimeById",
                "TemporaryMatters.AllowTempMatters",
                "Timescore.DisplayTimescore",
                "ITK.DisplayReleasedCount",
                "ITK.ReleaseEdit.AllowDelete",
                "ITK.Internationalization.HoursFormat",
                "ITK.Internationalization.DateFormat",
                "ITK.Internationalization.CalendarStartDay",
                "ITK.RoundingSettings.RoundingOption",
                "Applications.UserTheme.ColorTheme",
                "ITK.Avatar.URL",
                "ITK.TimerTemplateOrder",
                "ITK.EnableTimersGrid",
                "Itk.AppTrackingPermissionDenied",
                "iTK.DefaultOverridesSelectionX",
                "ITK.RemoveSubmitTicketOption",
                "ITK.OCG.BaseURL",
                "ITK.DisplayStartEndTime.Enabled",
            };
            // Dereferences the current subscription, so subscription info must already be loaded
            // before this loader runs.
            if (this._subscriptionService.CurrentSubscriptionInfo.Subscription.IsRestricted)
            {
                propertyNamesToLoad.Add("Core.RestrictedSubscription.ResourceURL");
                propertyNamesToLoad.Add("Core.RestrictedSubscription.ExpectedContent");
            }

            // Properties holding training messages
            var trainingMessages = new List<string>
            {
                 // Hint slide show
                "iTK.CustomMessages.WelcomeAfterFirstRun",
                "iTK.CustomMessages.PopupAddTimecard",
                "iTK.CustomMessages.PopupAfterSave",
                "iTK.CustomMessages.PopupAfterSaveAsDraft"
            };
            // GeneratePropertyNames appends the per-message property names to propertyNamesToLoad.
            // ReadFromPropertyValues later reads the values back under the same message key.
            foreach (var tm in trainingMessages)
            {
                TrainingMessageModel.GeneratePropertyNames(tm, propertyNamesToLoad);
            }

            // Determine latest version property name
            var latestVersionName = "iTimeKeep." + _deviceContext.PlatformName + ".LatestVersion";
            propertyNamesToLoad.Add(latestVersionName);
            propertyNamesToLoad.Add("ITK.OCG.APIKey");
            propertyNamesToLoad.Add("ITK.AllowOcgValidation");
            return (propertyNamesToLoad, trainingMessages, latestVersionName);
        }

        /// <summary>
        /// Copies each fetched value to where the app reads it. The second argument of each Read
        /// call is the value used when the property has no usable value. Most entries go into the
        /// property service, but some are assigned directly to services or to SettingsApp, so
        /// readers must look there instead.
        /// </summary>
        private void SavePropertyValuesInAppState(ServiceResponse<List<PropertyInfo>> propertiesResponse,
            string latestVersionName, List<string> trainingMessages)
        {
            // Save property values in apps state
            _property.SetMatterSearchSort(propertiesResponse.ReadStringFromProperties("ITK_MatterSearchSort", "clientnamemattername"));
            _property.Set("ITK.DefaultNewEntriesToDraft",
                propertiesResponse.ReadBoolFromProperties("ITK.DefaultNewEntriesToDraft", false));
            _property.Set("ITK.AllowUserToCreateDraftEntries",
                propertiesResponse.ReadBoolFromProperties("ITK.AllowUserToCreateDraftEntries", false));
            _property.Set("ITK.ForceDraftValidation",
                propertiesResponse.ReadBoolFromProperties("ITK.ForceDraftValidation", false));
            _property.Set("ITK.SlideShowTutorialCompleted.September2018",
                propertiesResponse.ReadBoolFromProperties("ITK.SlideShowTutorialCompleted.September2018", false));
            // These entries use SetAndSendToServer rather than Set, unlike the plain local
            // settings around them.
            _property.SetAndSendToServer("ITK.DefaultToToday",
                propertiesResponse.ReadBoolFromProperties("ITK.DefaultToToday", false), false);
            _property.SetAndSendToServer("ITK.DefaultToLastUsedMatter",
                propertiesResponse.ReadBoolFromProperties("ITK.DefaultToLastUsedMatter", false), false);
            _property.Set("ITK.EnableEnvironmentSelection",
                propertiesResponse.ReadBoolFromProperties("ITK.EnableEnvironmentSelection", false));
            _property.Set("iTK.V1Compatibility.AllowBulkDraftSubmit",
                propertiesResponse.ReadBoolFromProperties("iTK.V1Compatibility.AllowBulkDraftSubmit", false));

            // The timeout falls back to -1, not 0.
            _property.Set("ITK.ITK_UserVerificationTimeoutInSeconds",
                propertiesResponse.ReadIntegerFromProperties("ITK.ITK_UserVerificationTimeoutInSeconds", -1));
            // This is written onto the device registration service rather than into the property
            // store.
            _deviceRegistrationService.RequireDeviceRegistration = propertiesResponse.ReadBoolFromProperties("ITK.ITK_RequireDeviceRegistration", false);

            _property.Set("ITK.SupportPhone", propertiesResponse.ReadStringFromProperties("ITK.SupportPhone", "1-555-010-0100"));
            _property.Set("ITK.TutorialVideoURL", propertiesResponse.ReadStringFromProperties("ITK.TutorialVideoURL",
                "https://resources.example/articles/3-easy-steps-getting-started-iTimekeep/"));

            // Like OcgApiKey and OcgAllowInAppValidation below, this value lives on SettingsApp
            // and is not stored through _property.
            SettingsApp.Current().EnableInAppNotifications = propertiesResponse.ReadBoolFromProperties("ITK.EnableInAppNotifications", false);
            _property.Set("ITK.EnableInAppFeed", propertiesResponse.ReadBoolFromProperties("ITK.EnableInAppFeed", false));
            _property.Set("ITK.DisableSmartCodes", propertiesResponse.ReadBoolFromProperties("ITK.DisableSmartCodes", false));
            _delegationManager.DelegationEnabled = propertiesResponse.ReadBoolFromProperties("iTK.Delegation.Enabled", false);
            // The principal id falls back to 0 when the property is absent.
            _delegationManager.DefaultPrincipalId = propertiesResponse.ReadIntegerFromProperties("iTK.Delegation.DefaultPrincipalId", 0);
            _property.Set(latestVersionName, propertiesResponse.ReadStringFromProperties(latestVersionName, ""));
            _messageManager.Enabled = propertiesResponse.ReadBoolFromProperties("ITK.EnableRealTimeMessaging", false);
            SettingsApp.Current().OcgApiKey = propertiesResponse.ReadStringFromProperties("ITK.OCG.APIKey", "");


            _property.Set("TimecardRecommender.Enabled", propertiesResponse.ReadBoolFromProperties("TimecardRecommender.Enabled", false));

            _property.Set("ITK.ForceTimerSubmission", propertiesResponse.ReadBoolFromProperties("ITK.ForceTimerSubmission", false));
            _property.Set("ITK.ITKUnassignedMatter", propertiesResponse.ReadStringFromProperties("ITK.ITKUnassignedMatter", ""));
            // This is the only boolean in this method whose fallback is true. An absent property
            // therefore allows in-app OCG validation.
            SettingsApp.Current().OcgAllowInAppValidation = propertiesResponse.ReadBoolFromProperties("ITK.AllowOcgValidation",true);

            _property.Set("MyShortcuts.UseITKShortcuts", propertiesResponse.ReadBoolFromProperties("MyShortcuts.UseITKShortcuts", false));
            _property.Set("MyShortcuts.UseTimeAndBillingShortcuts", propertiesResponse.ReadBoolFromProperties("MyShortcuts.UseTimeAndBillingShortcuts", false));
            _property.Set("SmartTeams.AllowSmartTeamCreation", propertiesResponse.ReadBoolFromProperties("SmartTeams.AllowSmartTeamCreation", false));
            _property.Set("iTK.AllowReleaseTimeById", propertiesResponse.ReadBoolFromProperties("iTK.AllowReleaseTimeById", false));
            _property.Set("TemporaryMatters.AllowTempMatters", propertiesResponse.ReadBoolFromProperties("TemporaryMatters.AllowTempMatters", false));
            _property.Set("Timescore.DisplayTimescore", propertiesResponse.ReadBoolFromProperties("Timescore.DisplayTimescore", false));
            _property.Set("ITK.DisplayReleasedCount", propertiesResponse.ReadBoolFromProperties("ITK.DisplayReleasedCount", false));
            _property.Set("ITK.ReleaseEdit.AllowDelete", propertiesResponse.ReadBoolFromProperties("ITK.ReleaseEdit.AllowDelete", false));

            _property.Set("ITK.Internationalization.HoursFormat", propertiesResponse.ReadStringFromProperties("ITK.Internationalization.HoursFormat", ""));
            _property.Set("ITK.Internationalization.DateFormat", propertiesResponse.ReadStringFromProperties("ITK.Internationalization.DateFormat", ""));
            _property.Set("ITK.Internationalization.CalendarStartDay", propertiesResponse.ReadStringFromProperties("ITK.Internationalization.CalendarStartDay", ""));
            _property.Set("ITK.RoundingSettings.RoundingOption", propertiesResponse.ReadStringFromProperties("ITK.RoundingSettings.RoundingOption", ""));
            _property.Set("Applications.UserTheme.ColorTheme", propertiesResponse.ReadStringFromProperties("Applications.UserTheme.ColorTheme", ""));

            _property.Set("ITK.Avatar.URL", propertiesResponse.ReadStringFromProperties("ITK.Avatar.URL", ""));

            _property.Set("Itk.AppTrackingPermissionDenied", propertiesResponse.ReadBoolFromProperties("Itk.AppTrackingPermissionDenied", false));

            _property.Set("ITK.TimerTemplateOrder", propertiesResponse.ReadStringFromProperties("ITK.TimerTemplateOrder", ""));
            _property.Set("ITK.EnableTimersGrid", propertiesResponse.ReadBoolFromProperties("ITK.EnableTimersGrid", false));
            _property.Set("iTK.DefaultOverridesSelectionX", propertiesResponse.ReadBoolFromProperties("iTK.DefaultOverridesSelectionX", false));
            _property.Set("ITK.RemoveSubmitTicketOption", propertiesResponse.ReadBoolFromProperties("ITK.RemoveSubmitTicketOption", false));
            _property.Set("ITK.OCG.BaseURL", propertiesResponse.ReadStringFromProperties("ITK.OCG.BaseURL", ""));
            _property.SetAndSendToServer("ITK.DisplayStartEndTime.Enabled", propertiesResponse.ReadBoolFromProperties("ITK.DisplayStartEndTime.Enabled", false), false);

            // Begin - Initial values for defaults ------------------
            // Entries are searched days before today and days after today
            var today = iTimeKeepUtils.ParseDateOnlyString(iTimeKeepUtils.FormatDateOnly(DateTime.Now));
            SettingsApp.Current().MyTimeFirstDay = iTimeKeepUtils.FormatDateOnly(today.AddDays(-2));
            SettingsApp.Current().MyTimeLastDay = iTimeKeepUtils.FormatDateOnly(today.AddDays(7));

            var daysToGetEntriesFor = propertiesResponse.ReadStringFromProperties("ITK_DaysToGetEntriesFor", "");
            if (!string.IsNullOrWhiteSpace(daysToGetEntriesFor))
            {
                // A non-blank value replaces the default start date. The offset is counted back
                // from DateTime.Now and parsed by IntegerFromGlobalString with a fallback of 0.
                // For example, "14" on the 20th gives the 6th. A blank or whitespace-only value
                // keeps the two-day default.
                SettingsApp.Current().MyTimeFirstDay = iTimeKeepUtils.FormatDateOnly(DateTime.Now.AddDays(-1 * iTimeKeepUtils.IntegerFromGlobalString(daysToGetEntriesFor, 0, true)));
            }

            var getEntriesForFutureDays = propertiesResponse.ReadStringFromProperties("ITK_GetEntriesForFutureDays", "");
            if (!string.IsNullOrWhiteSpace(getEntriesForFutureDays))
            {
                // Same rule for the end date, counted forward. For example, "30" on the 1st gives
                // the 31st, while a blank value keeps the seven-day default.
                SettingsApp.Current().MyTimeLastDay = iTimeKeepUtils.FormatDateOnly(DateTime.Now.AddDays(iTimeKeepUtils.IntegerFromGlobalString(getEntriesForFutureDays, 0, true)));
            }

            // Only the version strings are set here. PropertyEulaText loads the agreement text in
            // a separate call.
            this._eulaService.CurrentVersion = propertiesResponse.ReadStringFromProperties("iTK.EULA.AgreementVersion", "");
            this._eulaService.AcceptedVersion = propertiesResponse.ReadStringFromProperties("iTK.EULA.AcceptedVersion", "");
            // End - Initial values ---------------------------------


            // Load training messages
            foreach (var tm in trainingMessages)
            {
                // Each model reads its values from the full response list, using the names
                // generated for its key when the request list was built.
                var trainingMessageModel = new TrainingMessageModel();
                trainingMessageModel.ReadFromPropertyValues(tm, propertiesResponse.Response);
                // Removing any existing entry first lets a repeated load replace the model. Add
                // rejects a key that is already present.
                if (SettingsApp.Current().TrainingMessages.ContainsKey(tm))
                {
                    SettingsApp.Current().TrainingMessages.Remove(tm);
                }
                SettingsApp.Current().TrainingMessages.Add(tm, trainingMessageModel);
            }
        }

        /// <summary>
        /// Returns OK without any network access when the subscription is not restricted or the
        /// resource URL is blank. Otherwise it returns the result of CheckWebResourceAccess. For
        /// the NOT_AUTHORIZED and FAILED error codes, the label and description are replaced with
        /// device-focused text, and any other error passes through unchanged.
        /// </summary>
        private async Task<GenericError> CheckRestrictedAccess(string resourceUrl, string expectedContent)
        {

            var result = Utils.CreateOKResponse();
            // Check access to resource 
            if (!_subscriptionService.CurrentSubscriptionInfo.Subscription.IsRestricted)
            {
                return result;
            }

            if (string.IsNullOrWhiteSpace(resourceUrl))
            {
                return result;
            }

            // The expected content is passed along with the URL, so access depends on what the
            // resource returns as well as on reaching it.
            result = await HttpClientFactory.CheckWebResourceAccess(resourceUrl, expectedContent);
            if (iTimeKeepUtils.IsError(result))
            {
                // Override error message to blame the client
                switch (result.ErrorCode)
                {
                    case "NOT_AUTHORIZED":
                        result.ErrorLabel = "Unauthorized Device";
                        result.ErrorDescription = "To use iTimekeep on this device please contact your IT Department.";
                        break;
                    case "FAILED":
                        result.ErrorLabel = "Cannot Verify Device";
                        result.ErrorDescription = "We cannot verify that this device is authorized to run iTimekeep. Please try again or contact your IT Department for authorization.";
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// The value passed in chooses between Disable and Enable. Because the property falls back
        /// to false, each successful load enables telemetry unless the server sets the property.
        /// </summary>
        private void DisableTelemetry(bool disableTelemetry)
        {
            if (disableTelemetry)
            {
                _telemetry.Disable();
            }
            else
            {
                _telemetry.Enable();
            }
        }


    }

    /// <summary>
    /// Replaces the delegation manager's full delegate list with the server's list. Unlike the
    /// settings loaders, it does not report its status to the system notification service.
    /// </summary>
    public class PropertyDelegates : IProperty, IEnableLogger
    {
        private readonly IAlvatiaWebApiService _alvatiaWebApiService;
        private readonly IDelegationManager _delegationManager;

        public PropertyDelegates(IDelegationManager delegationManager = null,
            IAlvatiaWebApiService alvatiaWebApiService = null)
        {
            _delegationManager = delegationManager ?? Factory.Resolve<IDelegationManager>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
        }
        public async Task<GenericError> LoadProperty()
        {
            this.Log().Debug($"Loading properties for {LoadCoordinator.LoadType.Delegates}");
            var delegatesResponse = await _alvatiaWebApiService.GetDelegates();
            if (iTimeKeepUtils.IsError(delegatesResponse.Status))
            {
                return delegatesResponse.Status;
            }

            // Clearing and refilling the existing list keeps the same list object, and repeated
            // loads do not pile up duplicates. On an error status the list is left untouched.
            _delegationManager.AllDelegates.Clear();
            _delegationManager.AllDelegates.AddRange(delegatesResponse.Response);

            return delegatesResponse.Status;
        }
    }

    /// <summary>
    /// Fetches the EULA agreement text on its own, apart from the version numbers that
    /// PropertyAlvatiaProperties loads.
    /// </summary>
    public class PropertyEulaText : IProperty, IEnableLogger
    {

        private readonly IAlvatiaWebApiService _alvatiaWebApiService;
        private readonly IEulaService _eulaService;
        private readonly ISystemNotificationService _systemNotificationService;
        public PropertyEulaText(ISystemNotificationService systemNotificationService = null, IEulaService eulaService = null, IAlvatiaWebApiService alvatiaWebApiService = null)
        {
            _systemNotificationService = systemNotificationService ?? Factory.Resolve<ISystemNotificationService>();
            _eulaService = eulaService ?? Factory.Resolve<IEulaService>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
        }

        public async Task<GenericError> LoadProperty()
        {
            this.Log().Debug($"Loading properties for {LoadCoordinator.LoadType.EULAText}");
            // On success the method returns this fresh OK response, not the service's own status.
            var result = Utils.CreateOKResponse();
            var eulaTextResponse = await _alvatiaWebApiService.GetPropertyValue("iTK.EULA.AgreementText", false);

            // Inform system notification service about any status code
            _systemNotificationService.RegisterServiceResponse(eulaTextResponse.Status);
            // On error the existing AgreementText is kept, after the status has been reported to
            // the notification service.
            if (iTimeKeepUtils.IsError(eulaTextResponse.Status))
            {
                return eulaTextResponse.Status;
            }

            _eulaService.AgreementText = eulaTextResponse.Response;

            return result;
        }
    }

    /// <summary>
    /// Loads global information, passes its abbreviations to the abbreviations service, and stores
    /// the whole object on SettingsApp.
    /// </summary>
    public class PropertyGlobalInformation : IProperty, IEnableLogger
    {
        private readonly IAlvatiaWebApiService _alvatiaWebApiService;
        private readonly ISystemNotificationService _systemNotificationService;
        private readonly IAbbreviationsService _abbreviationsService;

        public PropertyGlobalInformation(IAbbreviationsService abbreviationsService = null,
                           ISystemNotificationService systemNotificationService = null, IAlvatiaWebApiService alvatiaWebApiService = null)
        {
            _abbreviationsService = abbreviationsService ?? Factory.Resolve<IAbbreviationsService>();
            _systemNotificationService = systemNotificationService ?? Factory.Resolve<ISystemNotificationService>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
        }


        public async Task<GenericError> LoadProperty()
        {
            this.Log().Debug($"Loading properties for {LoadCoordinator.LoadType.GlobalInformation}");

            // Get global information
            var globalInformationResponse = await _alvatiaWebApiService.GetGlobalInformation();

            // Inform system notification service about any status code
            _systemNotificationService.RegisterServiceResponse(globalInformationResponse.Status);

            // Any error code other than the exact string "OK" returns early, before the
            // abbreviations or GlobalInfo are touched.
            if (globalInformationResponse.Status.ErrorCode != "OK")
            {
                return globalInformationResponse.Status;
            }

            // The abbreviations are passed on before the response is stored as GlobalInfo.
            _abbreviationsService.InformAbbreviationsToUse(globalInformationResponse.Response.Abbreviations);
            SettingsApp.Current().GlobalInfo = globalInformationResponse.Response;

            return globalInformationResponse.Status;
        }
    }

    /// <summary>
    /// Delegates all loading to the matter service and returns its result as-is.
    /// </summary>
    public class PropertyMatterSuggestions : IProperty, IEnableLogger
    {
        private readonly IMatterService _matterService;

        public PropertyMatterSuggestions(IMatterService matterService = null)
        {
            _matterService = matterService ?? Factory.Resolve<IMatterService>();
        }

        public async Task<GenericError> LoadProperty()
        {
            this.Log().Debug($"Loading properties for {LoadCoordinator.LoadType.MatterSuggestions}");
            return await _matterService.InitializeMatterSuggestions();
        }
    }

    /// <summary>
    /// Replaces both the sent and the received pending delegation-request lists with the server's
    /// current lists.
    /// </summary>
    public class PropertyPendingDelegateRequests : IProperty, IEnableLogger
    {
        private readonly IAlvatiaWebApiService _alvatiaWebApiService;
        private readonly IDelegationManager _delegationManager;
        public PropertyPendingDelegateRequests(IDelegationManager delegationManager = null, IAlvatiaWebApiService alvatiaWebApiService = null)
        {
            _delegationManager = delegationManager ?? Factory.Resolve<IDelegationManager>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
        }

        public async Task<GenericError> LoadProperty()
        {
            this.Log().Debug($"Loading properties for {LoadCoordinator.LoadType.PendingDelegateRequests}");

            var delegationRequestsResponse = await _alvatiaWebApiService.GetPendingDelegationRequests();
            // On an error neither list is changed, and the status is not sent to the system
            // notification service.
            if (iTimeKeepUtils.IsError(delegationRequestsResponse.Status))
            {
                return delegationRequestsResponse.Status;
            }

            // Each list is cleared and refilled in place, so a repeated load leaves no stale or
            // duplicate requests.
            _delegationManager.DelegateRequestsSentForApproval.Clear();
            _delegationManager.DelegateRequestsSentForApproval.AddRange(delegationRequestsResponse.Response.SentForApproval);

            _delegationManager.DelegateRequestsReceivedForApproval.Clear();
            _delegationManager.DelegateRequestsReceivedForApproval.AddRange(delegationRequestsResponse.Response.ReceivedForApproval);

            return delegationRequestsResponse.Status;
        }

    }
}
