/*
 * Lets a watch add time entries and read today's hours using settings from wearable secure
 * storage. Each public method first checks the stored settings with EnsureConfiguration and, when
 * they are incomplete, returns its BAD_LOGIN status without any server call. Otherwise
 * GetITKClient reads the settings again and builds a new SDK client for that single call. Results
 * come back as ServiceResponse values, either straight from the client or, in GetWatchData, copied
 * into a WearableData.
 */
namespace iTimeKeep.Client.Services
{
  using ElvaVik.iTimeKeep.SDK.v3.iTimeKeep;
  using ElvaVik.iTimeKeep.WebServices;
  using iTimeKeepContracts;
  using System;
  using System.Linq;
  using System.Reflection;
  using System.Threading.Tasks;
  using iTimeKeepContracts.v3;

  public class Watch_iTimeKeepServices
  {
    private readonly IWearableSecureStorage _wearableSecureStorage;

    /// <summary>
    /// Sends the raw text for the server to turn into an entry; unlike the deprecated method,
    /// nothing is parsed or defaulted locally.
    /// </summary>
    public virtual async Task<ServiceResponse<Response_TimeEntryChange>> AddTimeEntryFromTextAsync(string textToParse)
    {
      var watch_SettingsResult = _wearableSecureStorage.TryGetWatchSettings();
      var response = Utils.InitializeServiceResponse<Response_TimeEntryChange>();

      var configurationStatus = EnsureConfiguration(watch_SettingsResult);
      if (configurationStatus.IsError())
        return response.SetServiceCallStatus(configurationStatus);

      var request = new Request_TimeEntryText()
      {
        Text = textToParse
      };

      return await GetITKClient().AddTimeEntryFromText(request);
    }

    /// <summary>
    /// Builds a new client on every call: the stored user name and token become credentials with an
    /// empty password, environment and device id become account options, and the stored
    /// subscription id and base URL select the active subscription. Returns null when no settings
    /// are stored.
    /// </summary>
    private iTimeKeepClient_Private GetITKClient()
    {
      var settingsFound = _wearableSecureStorage.TryGetWatchSettings();
      if (settingsFound == null)
        return null;

      var credentials = new AccountCredentials
      {
        UserName = settingsFound.UserName,
        Password = "",
        AuthenticationToken = settingsFound.AuthenticationToken
      };

      var options = new ElvaVik.iTimeKeep.SDK.v3.iTimeKeep.iTimeKeepAccount.AccountOptions
      {
        Environment = settingsFound.Environment,
        DeviceId = settingsFound.DeviceId
      };

      // The account sets the process's shared HTTP handler: the registered one, as the phone's account does.
      var accountv3 = new ElvaVik.iTimeKeep.SDK.v3.iTimeKeep.iTimeKeepAccount("iTimeKeep.AppleWatch", credentials, options,
        Factory.Resolve<IHttpMessageHandlerService>().GetCustomHttpMessageHandler());
      var client = new iTimeKeepClient_Private(accountv3) { SimulateNoInternet = false };

      client.SetActiveSubscription(settingsFound.SubscriptionId, settingsFound.BaseURL);
      return client;
    }

    public virtual async Task<ServiceResponse<Response_TimeEntryChange>> AddTimeEntryAsync_DEPRECATED(TimeEntry entry)
    {
      var watch_SettingsResult = _wearableSecureStorage.TryGetWatchSettings();
      var response = Utils.InitializeServiceResponse<Response_TimeEntryChange>();

      var configurationStatus = EnsureConfiguration(watch_SettingsResult);
      if (configurationStatus.IsError())
        return response.SetServiceCallStatus(configurationStatus);

      // A zero WorkHours means the hours come from parsing the dictated description, which is then
      // replaced by the parser's description; any nonzero value leaves both as given.
      if (entry.WorkHours == 0)
      {
        var parseResult = DictationParser.Parse(entry.WorkDescription);
        entry.WorkHours = parseResult.WorkHours;
        entry.WorkDescription = parseResult.WorkDescription;
      }

      // A blank date defaults to today in local time, formatted as a date only.
      if (string.IsNullOrWhiteSpace(entry.WorkDate))
        entry.WorkDate = iTimeKeepUtils.FormatDateOnly(DateTime.Now);

      // Saved as a plain entry: not submitted and not in timer mode.
      var request = new Request_TimeEntryChange()
      {
        Entry = entry,
        Submit = false,
        InTimerMode = false
      };

      return await GetITKClient().AddTimeEntry(request);
    }


    public virtual async Task<ServiceResponse<WearableData>> GetWatchData()
    {
      var watch_SettingsResult = _wearableSecureStorage.TryGetWatchSettings();
      var response = Utils.InitializeServiceResponse<WearableData>();

      var configurationStatus = EnsureConfiguration(watch_SettingsResult);
      if (configurationStatus.IsError())
        return response.SetServiceCallStatus(configurationStatus);

      // From and to are both today, so the stats cover a single day.
      var dateWork = iTimeKeepUtils.FormatDateOnly(DateTime.Now);
      var statsWorkHoursRequest = new TimePeriod() { FromDate = dateWork, ToDate = dateWork };

      var responseWorkStats = await GetITKClient().GetWorkStats(statsWorkHoursRequest);
      if (responseWorkStats.Status.IsError())
        return response.SetServiceCallStatus(responseWorkStats.Status);

      // FirstOrDefault takes the first value of each returned sequence; an empty sequence yields
      // the element type's default.
      response.Response.WorkHours_TodayTotal = responseWorkStats.Response.WorkHours_Billable.FirstOrDefault();
      response.Response.WorkHours_DailyGoal = responseWorkStats.Response.WorkHours_Goal.FirstOrDefault();

      return response;
    }

    public Watch_iTimeKeepServices(IWearableSecureStorage storage)
    {
      _wearableSecureStorage = storage;
    }

    /// <summary>
    /// Settings count as complete only when present with a non-blank user name, base URL, device id
    /// and token and a nonzero subscription id; the password is not checked, and GetITKClient sends
    /// an empty one.
    /// </summary>
    private GenericError EnsureConfiguration(Watch_Settings theSettings)
    {
      if (theSettings == null
      || string.IsNullOrWhiteSpace(theSettings.UserName)
      || theSettings.SubscriptionId == 0
      || string.IsNullOrWhiteSpace(theSettings.BaseURL)
      || string.IsNullOrWhiteSpace(theSettings.DeviceId)
      || string.IsNullOrWhiteSpace(theSettings.AuthenticationToken))
      {
        return Utils.CreateError("BAD_LOGIN", "Missing Configuration", "Please configure iTimekeep");
      }

      return Utils.CreateOKResponse();
    }
  }
}
