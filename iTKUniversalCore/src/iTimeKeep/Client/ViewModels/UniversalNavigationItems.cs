/*
 * Defines a chain of startup navigation steps, each implementing INavigationItem with a Name and
 * an Invoke that receives the rest of the chain as a next delegate. A step either continues by
 * awaiting next, stops by pushing or replacing a view and returning, or passes next into a view
 * model so the chain resumes after user input. This happens in the SAML login, subscription
 * picker, PIN wizard, timekeeper picker and add-time widget. Steps share state mainly through the
 * vault service: SignInAuthority, UserName, Password, AuthenticationToken, SubscriptionId and
 * DeviceId are set by earlier steps and read by later ones. Several steps check demo mode in
 * SettingsApp and skip server work when it is on.
 */
#region

using System;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels.Extensions;
using iTimeKeep.Client.ViewModels.Services;
using iTimeKeep.Client.ViewModels.Services.Authentication;
using iTimeKeepContracts.v3;
using iTK_UniversalCore;
using iTK_UniversalCore.Controllers;
using iTK_UniversalCore.ViewModels;
using Splat;
using ModalAction = iTK_UniversalCore.ModalContent.ModalAction;
using ModalTypes = iTK_UniversalCore.ModalContent.ModalTypes;

#endregion

namespace iTimeKeep.Client.ViewModels
{
  /// <summary>
  /// Settles which sign-in authority applies, then sets how the Web API service obtains bearer
  /// tokens for that authority before the chain goes on.
  /// </summary>
  public class NavigateItemObtainUsernameFinish : INavigationItem, IEnableLogger
  {
    private readonly ISytezaSsoService _sytezaSsoService;
    private readonly IViewManager _viewManager;
    private readonly IApplicationController _applicationController;
    private readonly IAlvatiaWebApiService _alvatiaWebApiService;
    private readonly IVaultService _vaultService;
    private readonly ISSOService _ssoService;

    /// <summary>
    /// A null argument falls back to Factory.Resolve. Every constructor in this file follows the
    /// same pattern, so callers may pass only the services they want to replace.
    /// </summary>
    public NavigateItemObtainUsernameFinish(IVaultService? vaultService = null, IViewManager? viewManager = null,
      IApplicationController? applicationController = null, IAlvatiaWebApiService? alvatiaWebApiService = null,
      ISSOService? ssoService = null, ISytezaSsoService? sytezaSsoService = null)
    {
      _vaultService = vaultService ?? Factory.Resolve<IVaultService>();
      _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
      _applicationController = applicationController ?? Factory.Resolve<IApplicationController>();
      _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
      _ssoService = ssoService ?? Factory.Resolve<ISSOService>();
      _sytezaSsoService = sytezaSsoService ?? Factory.Resolve<ISytezaSsoService>();
    }

    public string Name => "FinishedNavigation_ObtainUsername";
    public int Order => 3;

    public async Task Invoke(Func<Task> next)
    {
      this.Log().Debug($"Executing Navigation Item {Order}: {Name}");


      // Demo mode forces the "Alvatia" authority and never asks the server. Later steps that
      // check for "Alvatia" then see it too.
      if (SettingsApp.Current().InDemoMode)
      {
        _vaultService.SignInAuthority = "Alvatia";
      }
      else
      {
        // An authority already in the vault is reused. The server is asked only when the vault
        // holds none, for example on a first sign-in.
        if (string.IsNullOrEmpty(_vaultService.SignInAuthority))
        {
          var response = await _applicationController.GetSignInInformation();
          // On error the busy indicator is hidden, the error is shown, and the SSO login view
          // replaces the top view. next is never called, so the chain stops at this step.
          if (response.Status.IsErrorAndTrackInsecureConnection())
          {
            _viewManager.TopViewModel()?.RequestBusyIndicator(false);
            await ModalFactory.PopupIfError(response.Status, _viewManager);
            await _viewManager.ReplaceView(new SSOLoginViewModel());
            return;
          }

          // Stored in the vault because later steps branch on it: the password check, device
          // registration and the switch just below.
          _vaultService.SignInAuthority = response.Response.Authority;
        }
      }

      // Matching is exact and case-sensitive, so a value such as "azuread" does not hit the
      // AzureAD case and falls to default.
      switch (_vaultService.SignInAuthority)
      {
        case "AzureAD":
          _viewManager.TopViewModel()?.RequestBusyIndicator(false);
          // The lambda is only stored here. A token is requested from the SSO service each time
          // the provider is invoked, not when this line runs.
          _alvatiaWebApiService.BearerTokenProvider = async () => await _ssoService.GetFreshAccessToken();

          break;

        case "Syteza Identity":
          _viewManager.TopViewModel()?.RequestBusyIndicator(false);
          // The closure reads _vaultService.UserName when the provider runs, so a user name
          // changed later in the vault is the one sent.
          _alvatiaWebApiService.BearerTokenProvider = async () =>
            await _sytezaSsoService.GetFreshAccessToken(false, _vaultService.UserName);
          break;

        case "SAML2":
          // If we already have the Authentication Token (this comes in using the deep link URL with secret key),
          if (!_vaultService.AuthenticationToken.IsNullOrEmpty()) break;

          _viewManager.TopViewModel()?.RequestBusyIndicator(false);
          // Fetches a SAML request for the vault user. "mobile" is appended to the returned Url
          // with no separator, so a Url ending in "/" yields ".../mobile".
          var samlInformation = await _alvatiaWebApiService.GetSamlAuthnRequest(_vaultService.UserName);
          // next goes to the login view, which resumes the chain after SAML login. This step then
          // returns without calling it.
          var ssoViewModel = new SamlLoginViewModel(samlInformation.Url + "mobile", next);
          await _viewManager.PushView(ssoViewModel);

          return;

        default:
          // Any other authority, including "Alvatia" and an empty value, clears the bearer
          // provider. This stops a provider left over from an earlier SSO sign-in from staying
          // attached.
          _alvatiaWebApiService.BearerTokenProvider = null;
          break;
      }

      // Reached only when the authority is AzureAD, Syteza Identity or anything unmatched, or
      // when SAML2 already holds a token. A SAML2 login without a token instead hands next to the
      // login view and returns.
      await next.Invoke();
    }
  }

  /// <summary>
  /// Step 4 of startup. For "Alvatia" sign-in with no stored password or token, it shows a login
  /// screen and stops the pipeline.
  /// </summary>
  public class NavigateItemObtainItkPassword : INavigationItem, IEnableLogger
  {
    private readonly IViewManager _viewManager;
    private readonly IVaultService _vaultService;

    public NavigateItemObtainItkPassword(IVaultService? vaultService = null, IViewManager? viewManager = null)
    {
      _vaultService = vaultService ?? Factory.Resolve<IVaultService>();
      _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
    }

    public string Name => "Navigate_ObtainITKPassword";
    public int Order => 4;

    public async Task Invoke(Func<Task> next)
    {
      this.Log().Debug($"Executing Navigation Item {Order}: {Name}");

      if (SettingsApp.Current().InDemoMode == false)
      {
        // If we are not open, but we do have a pin, open the vault with it
        if (!_vaultService.IsVaultOpened() && !string.IsNullOrEmpty(SettingsUser.Current().ConfirmedPin))
          _vaultService.OpenVault(SettingsUser.Current().ConfirmedPin);

        // Runs after the vault-open attempt above, so Password and AuthenticationToken are read
        // from whatever the vault holds once opened with the confirmed PIN. All three conditions
        // must hold; any other authority, such as AzureAD, goes straight to next.
        if ((_vaultService.SignInAuthority == "Alvatia") &&
            (string.IsNullOrWhiteSpace(_vaultService.Password)) &&
            (string.IsNullOrWhiteSpace(_vaultService.AuthenticationToken)))
        {
          _viewManager.TopViewModel()?.RequestBusyIndicator(false);

          // if we already have a password or token, do not popup password request

          //if we already logged in with SSO but have not yet gotten an ITK password set, present login screen
          if (_viewManager.TopViewModel()?.GetType() == typeof(SSOLoginViewModel))
            await _viewManager.PushView(new LoginViewModel());
          else
            await _viewManager.ReplaceView(new SSOLoginViewModel());
          return;
        }
      }

      await next.Invoke();
    }
  }

  /// <summary>
  /// Continues the chain only when AuthenticateUser completes without throwing. Any exception ends
  /// the chain through the view manager's failure handler.
  /// </summary>
  public class NavigateItemAuthenticateUser : INavigationItem, IEnableLogger
  {
    private readonly IAuthenticationService _authenticationService;
    private readonly IViewManager _viewManager;

    public NavigateItemAuthenticateUser(IViewManager? viewManager             = null,
                                        IAuthenticationService? authenticationService = null)
    {
      _authenticationService = authenticationService ?? Factory.Resolve<IAuthenticationService>();
      _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
    }

    public string Name => "Navigate_AuthenticateUser";
    public int Order => 5;

    public async Task Invoke(Func<Task> next)
    {
      this.Log().Debug($"Executing Navigation Item {Order}: {Name}");

      try
      {
        await _authenticationService.AuthenticateUser();
      }
      catch (ItkAuthenticationException ex)
      {
        await ModalFactory.PopupIfError(ex.APIError, _viewManager);
        await AuthenticationFailed();
        
        return;
      }
      catch (Exception)
      {
        await AuthenticationFailed();

        return;
      }

      await next.Invoke();
    }
    
     /// <summary>
     /// Shared by both catch paths: it hides the busy indicator and then defers to the view
     /// manager's authentication failure handler.
     /// </summary>
     private async Task AuthenticationFailed()
     {
       _viewManager.TopViewModel()?.RequestBusyIndicator(false);
       await _viewManager.AuthenticationFailedHandler();
     }
  }

  /// <summary>
  /// Loads the user's subscriptions and selects one automatically when it is usable. Otherwise it
  /// shows the subscription picker, which resumes the chain.
  /// </summary>
  public class NavigateItemSelectSubscription : INavigationItem, IEnableLogger
  {
    private readonly IViewManager _viewManager;
    private readonly IVaultService _vaultService;
    private readonly ISubscriptionService _subscriptionService;

    public NavigateItemSelectSubscription(ISubscriptionService? subscriptionService = null,
      IVaultService? vaultService = null, IViewManager? viewManager = null)
    {
      _subscriptionService = subscriptionService ?? Factory.Resolve<ISubscriptionService>();
      _vaultService = vaultService ?? Factory.Resolve<IVaultService>();
      _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
    }

    public string Name => "Navigate_SelectSubscription";
    public int Order => 6;

    public async Task Invoke(Func<Task> next)
    {
      this.Log().Debug($"Executing Navigation Item {Order}: {Name}");

      // The busy indicator wraps only the load and is hidden before any branch, so every modal
      // below appears without it.
      _viewManager.TopViewModel()?.RequestBusyIndicator(true, "Loading Subscriptions");

      var response = await _subscriptionService.LoadSubscriptionsAsync();
      _viewManager.TopViewModel()?.RequestBusyIndicator(false);

      // Check for error response
      if (iTimeKeepUtils.IsError(response.Status))
      {
        await ModalFactory.PopupIfError(response.Status, _viewManager);
        await _viewManager.AuthenticationFailedHandler();
        return;
      }

      // An empty list is treated as revoked access, not as a reason to show an empty picker.
      if (response.Response.Count == 0)
      {
        await _viewManager.OpenModalView(ModalFactory.Ok("Access Denied",
          "Your iTimekeep subscription access has been revoked. If you have any questions please contact your system administrator.",
          messageType: MessageType.Message));
        await _viewManager.AuthenticationFailedHandler();
        return;
      }

      // Starts true. Only a matched subscription that is both available and permitted clears it.
      var forceUserPick = true;

      // FirstOrDefault yields null when no subscription has the vault's id. For example, with
      // vault id 0 and one available subscription with id 42, this finds nothing and the check
      // below picks that subscription.
      var vaultSubscriptionUserProfile =
        response.Response.FirstOrDefault(s => s.Subscription.SubscriptionId == _vaultService.SubscriptionId);
      // Auto-pick needs all three: a vault id of 0, exactly one subscription returned, and that
      // one available. With two subscriptions, or one unavailable, the result of the lookup above
      // stands.
      if (_vaultService.SubscriptionId == 0 && response.Response.Count == 1 &&
          response.Response[0].Subscription.IsAvailable)
        vaultSubscriptionUserProfile = response.Response[0];

      // Found one that matches
      if (vaultSubscriptionUserProfile != null)
      {
        // Both checks must pass to skip the picker. Only then is the subscription handed to the
        // subscription service.
        if (vaultSubscriptionUserProfile.Subscription.IsAvailable &&
            PermissionsUtils.CanAllowAccessWithMyPermissions(vaultSubscriptionUserProfile.Permissions))
        {
          // Good to proceed, we can call an API now
          _subscriptionService.SelectSubscription(vaultSubscriptionUserProfile);
          forceUserPick = false; // Done picking
        }
        else if (!PermissionsUtils.CanAllowAccessWithMyPermissions(vaultSubscriptionUserProfile.Permissions))
        {
            await _viewManager.OpenModalView(ModalFactory.Ok("Invalid user role", 
                "Only Timekeepers and Assistants are permitted within iTimekeep mobile. In other case, please use the iTimekeep web application.",
                messageType: MessageType.Message));
        }
        else
        {
          // We know this is not available, we are about to ask the user to select one
          await _viewManager.OpenModalView(ModalFactory.Ok("Database Unavailable",
            "Your database is currently unavailable, please contact your iTimekeep administrator for help.",
            messageType: MessageType.Message));
        }
      }

      // After either modal above, the picker is still shown with the full list. Its callback does
      // not use the chosen subscription; it only resumes the chain.
      if (forceUserPick)
        await _viewManager.PushView(new SelectSubscriptionViewModel(response.Response,
          async sub => { await next.Invoke(); })
        );
      else
        await next.Invoke();
    }
  }

  /// <summary>
  /// Records the subscription load, ensures properties are loaded, applies culture and, outside
  /// demo mode, reports the tracking-denied flag before continuing.
  /// </summary>
  public class NavigateItemFinishedSubscriptions : INavigationItem, IEnableLogger
  {
    private readonly IAlvatiaWebApiService _alvatiaWebApiService;
    private readonly ITrackingPermissionService _trackingPermissionService;
    private readonly IViewManager _viewManager;
    private readonly ILoadCoordinator _loadCoordinator;
    private readonly INavigationService _navigationService;
    private readonly ICultureService _cultureService;

    public NavigateItemFinishedSubscriptions(IViewManager? viewManager                 = null,
                                             ILoadCoordinator? loadCoordinator             = null,
                                             INavigationService? navigationService            = null,
                                             ICultureService? cultureService               = null,
                                             IAlvatiaWebApiService? alvatiaWebApiService   = null,
                                             ITrackingPermissionService? trackingPermissionService = null)
    {
      _cultureService = cultureService ?? Factory.Resolve<ICultureService>();
      _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
      _loadCoordinator = loadCoordinator ?? Factory.Resolve<ILoadCoordinator>();
      _navigationService = navigationService ?? Factory.Resolve<INavigationService>();
      _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
      _trackingPermissionService = trackingPermissionService ?? Factory.Resolve<ITrackingPermissionService>();
    }

    public string Name => "FinishedNavigation_Subscriptions";
    public int Order => 7;

    public async Task Invoke(Func<Task> next)
    {
      this.Log().Debug($"Executing Navigation Item {Order}: {Name}");
      // Tells the load coordinator the Subscription load is done before Properties are requested
      // from it.
      _loadCoordinator.MarkAsLoaded(LoadCoordinator.LoadType.Subscription);
      _viewManager.TopViewModel()?.RequestBusyIndicator(true, "Loading");

      var response = await _loadCoordinator.EnsureLoadType(LoadCoordinator.LoadType.Properties);

      // On error the busy indicator is hidden and the app restart is awaited before the error
      // popup. The chain does not continue.
      if (iTimeKeepUtils.IsError(response))
      {
        _viewManager.TopViewModel()?.RequestBusyIndicator(false);

        await _navigationService.RestartApp();
        await ModalFactory.PopupIfError(response, _viewManager);
        return;
      }

      // Reached only after the Properties load succeeded.
      _cultureService.SetCurrentCulture();

      if (!SettingsApp.Current().InDemoMode)
        await _alvatiaWebApiService.SetAppTrackingDeniedProperty(_trackingPermissionService.IsDenied());

      await next.Invoke();
    }
  }

  /// <summary>
  /// Has no Order property. Its log line writes the fixed number 8, the same number
  /// NavigateItemSetupVault logs as its Order.
  /// </summary>
  public class NavigationItemCheckThemeChanges : INavigationItem, IEnableLogger
  {
    private readonly IPropertyService _propertyService;
    private readonly IThemeService _themeService;

    public NavigationItemCheckThemeChanges(IThemeService? themeService          = null,
                                           IPropertyService? propertyService = null)
    {
      _themeService = themeService ?? Factory.Resolve<IThemeService>();
      _propertyService = propertyService ?? Factory.Resolve<IPropertyService>();
    }

    public string Name => "CheckThemeChanges";

    public async Task Invoke(Func<Task> next)
    {
      this.Log().Debug("Executing Navigation Item 8: " + Name);

      if (SettingsApp.Current().InDemoMode)
      {
        await next.Invoke();
        return;
      }

      // Outside demo mode, the property service's current theme is passed to the theme service
      // every time this step runs, before the chain continues.
      var currentTheme = _propertyService.Theme();
      await _themeService.ChangeTheme(currentTheme);

      await next.Invoke();
    }
  }

  /// <summary>
  /// Outside demo mode, either sends the user through PIN setup, pausing the chain, or resets the
  /// vault to the default PIN when the user service asks for a downgrade.
  /// </summary>
  public class NavigateItemSetupVault : INavigationItem, IEnableLogger
  {
    private readonly IViewManager _viewManager;
    private readonly IApplicationController _applicationController;
    private readonly IUserService _userService;
    private readonly IVaultService _vaultService;

    public NavigateItemSetupVault(IVaultService? vaultService                    = null,
                                  IUserService? userService                     = null,
                                  IViewManager? viewManager                     = null,
                                  IApplicationController? applicationController = null)
    {
      _vaultService = vaultService ?? Factory.Resolve<IVaultService>();
      _userService = userService ?? Factory.Resolve<IUserService>();
      _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
      _applicationController = applicationController ?? Factory.Resolve<IApplicationController>();
    }

    public string Name => "Navigate_SetupVault";
    public int Order => 8;

    public async Task Invoke(Func<Task> next)
    {
      this.Log().Debug($"Executing Navigation Item {Order}: {Name}");

      if (!SettingsApp.Current().InDemoMode)
      {
        if (_userService.UserPinSetupPending)
        {
          _viewManager.TopViewModel()?.RequestBusyIndicator(false);

          // The wizard's callback ignores its argument and returns next's task, so the chain
          // resumes once the PIN is set. This step returns without continuing.
          await _viewManager.PushView(new UserPINViewModel(UserPINViewModel.WizardTypes.Set,
            _ => { return next.Invoke(); }
          ));
          return;
        }

        // Only reached when no PIN setup is pending, so the downgrade and the PIN wizard never
        // both happen in one pass.
        if (_userService.ShouldDowngradeToDefaultPin)
        {
          _applicationController.SetVaultPIN(_vaultService.DefaultPin, "DEFAULT");
        }
      }

      await next.Invoke();
    }
  }

  /// <summary>
  /// When a device registration is pending outside demo mode, it registers locally for AzureAD and
  /// Syteza Identity, or shows the registration screen for any other authority.
  /// </summary>
  public class NavigateItemDeviceRegistration : INavigationItem, IEnableLogger
  {
    private readonly IDeviceRegistrationManager _deviceRegistrationManager;
    private readonly IAlvatiaWebApiService _alvatiaWebApiService;
    private readonly IVaultService _vaultService;
    private readonly IViewManager _viewManager;
    private readonly IDeviceRegistrationService _deviceRegistrationService;

    public NavigateItemDeviceRegistration(IDeviceRegistrationService? deviceRegistrationService = null,
      IViewManager? viewManager = null, IVaultService? vaultService = null,
      IAlvatiaWebApiService? alvatiaWebApiService = null,
      IDeviceRegistrationManager? deviceRegistrationManager = null)
    {
      _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
      _vaultService = vaultService ?? Factory.Resolve<IVaultService>();
      _deviceRegistrationService = deviceRegistrationService ?? Factory.Resolve<IDeviceRegistrationService>();
      _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
      _deviceRegistrationManager = deviceRegistrationManager ?? Factory.Resolve<IDeviceRegistrationManager>();
    }

    public string Name => "Navigate_DeviceRegistration";
    public int Order => 10;

    public async Task Invoke(Func<Task> next)
    {
      this.Log().Debug($"Executing Navigation Item {Order}: {Name}");

      if (!SettingsApp.Current().InDemoMode)
        if (_deviceRegistrationService.PendingDeviceRegistration())
          switch (_vaultService.SignInAuthority)
          {
            // These two authorities skip the registration screen. A device id is created and
            // recorded locally, and the chain continues.
            case "AzureAD":
            case "Syteza Identity":
              SetDeviceId();
              break;
            // Any other authority, including Alvatia, SAML2 or an empty value, gets the
            // registration view as a replaced stack, and the chain stops here.
            default:
              _viewManager.TopViewModel()?.RequestBusyIndicator(false);
              await _viewManager.ReplaceStack(new DeviceRegistrationViewModel());
              return;
          }

      await next.Invoke();
    }

    /// <summary>
    /// Creates a device id from a fresh GUID, stores it in the vault, hands it to the Web API
    /// service, then reports a completed registration with the vault's current token and that id.
    /// The vault write comes first because both later calls read DeviceId back from the vault.
    /// </summary>
    private void SetDeviceId()
    {
      _vaultService.DeviceId = iTimeKeepUtils.GUIDToString(Guid.NewGuid());
      _alvatiaWebApiService.SetDeviceId(_vaultService.DeviceId);

      _deviceRegistrationManager.ProcessSuccessfulRegistration(new Response_CompleteDeviceRegistration
      {
        AuthenticationToken = _vaultService.AuthenticationToken,
        DeviceId = _vaultService.DeviceId
      });
    }
  }

  /// <summary>
  /// Chooses the delegation path. A principal with PrincipalUserId 0 is offered pending assistant
  /// requests and continues. A delegate loads principals, then continues or picks a timekeeper
  /// first. Anyone else gets a not-authorized modal and the chain stops.
  /// </summary>
  public class NavigateItemDelegation : INavigationItem, IEnableLogger
  {
    private readonly IViewManager _viewManager;
    private readonly IDelegationManager _delegationManager;
    private readonly ILoadCoordinator _loadCoordinator;
    private readonly INavigationService _navigationService;
    private readonly IVaultService _vaultService;

    public NavigateItemDelegation(IVaultService? vaultService        = null, INavigationService? navigationService = null,
      ILoadCoordinator? loadCoordinator  = null, IViewManager? viewManager      = null,
      IDelegationManager? delegationManager = null)
    {
      _vaultService = vaultService ?? Factory.Resolve<IVaultService>();
      _navigationService = navigationService ?? Factory.Resolve<INavigationService>();
      _loadCoordinator = loadCoordinator ?? Factory.Resolve<ILoadCoordinator>();
      _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
      _delegationManager = delegationManager ?? Factory.Resolve<IDelegationManager>();
    }

    public string Name => "Navigate_Delegation";
    public int Order => 12;

    public async Task Invoke(Func<Task> next)
    {
      this.Log().Debug($"Executing Navigation Item {Order}: {Name}");

      // A nonzero PrincipalUserId skips this branch even when the user can act as principal,
      // leaving the delegate check below to decide.
      if (_delegationManager.CanActAsPrincipal && _delegationManager.PrincipalUserId == 0)
      {
        _viewManager.TopViewModel()?.RequestBusyIndicator(true, "Loading");
        var response = await _loadCoordinator.EnsureLoadType(LoadCoordinator.LoadType.PendingDelegateRequests);

        // A failed load of pending requests ends the chain through the authentication failure
        // handler.
        if (iTimeKeepUtils.IsError(response))
        {
          _viewManager.TopViewModel()?.RequestBusyIndicator(false);
          await ModalFactory.PopupIfError(response, _viewManager);
          await _viewManager.AuthenticationFailedHandler();
          return;
        }
        
        // delegate requests
        if (_delegationManager.DelegateRequestsReceivedForApproval.Count > 0)
        {
          _viewManager.TopViewModel()?.RequestBusyIndicator(false);

          // Each modal open is awaited before the next request's modal is built, so the requests
          // appear one after another in list order.
          foreach (var aRequest in _delegationManager.DelegateRequestsReceivedForApproval)
          {
            var content = new ModalContent
            {
              Caption = "Approve Assistant?",
              Body = aRequest.User.FirstName + " " + aRequest.User.LastName +
                     " is requesting permission to view and edit your timecards. Would you like to allow this?",
              ModalType = ModalTypes.Standard
            };
            // Each closure captures its own aRequest, since foreach variables are per iteration in
            // C# 5 and later. The answer therefore goes to the request its modal showed.
            content.AddButton("Approve", ModalAction.ActionTypes.Positive, async () =>
            {
              _viewManager.TopViewModel()?.RequestBusyIndicator(true, "Approving Request");
              await _delegationManager.ApproveOrDenyDelegateRequest(aRequest, true);
              _viewManager.TopViewModel()?.RequestBusyIndicator(false);
            });
            content.AddButton("Deny", ModalAction.ActionTypes.Negative, async () =>
            {
              _viewManager.TopViewModel()?.RequestBusyIndicator(true, "Denying Request");
              await _delegationManager.ApproveOrDenyDelegateRequest(aRequest, false);
              _viewManager.TopViewModel()?.RequestBusyIndicator(false);
            });
            // This button has no callback, so nothing is sent to the delegation manager for that
            // request.
            content.AddButton("Ask Me Later", ModalAction.ActionTypes.Neutral);

            await _viewManager.OpenModalView(content);
          }
        }

        // The principal branch continues the chain whatever the user answered, including when no
        // requests were pending.
        await next.Invoke();
        return;
      }

      if (_delegationManager.CanActAsDelegate) // If user is a delegate
      {
        _viewManager.TopViewModel()?.RequestBusyIndicator(true, "Loading Timekeepers");

        var response = await _loadCoordinator.EnsureLoadType(LoadCoordinator.LoadType.Principals);

        if (iTimeKeepUtils.IsError(response))
        {
          _viewManager.TopViewModel()?.RequestBusyIndicator(false);
          await ModalFactory.PopupIfError(response, _viewManager);
          await _viewManager.AuthenticationFailedHandler();
          return;
        }

        // Sets the default principal before IsWorkingAsDelegate is checked.
        _delegationManager.PrincipalUserId = _delegationManager.DefaultPrincipalId;

        // When not working as a delegate, the timekeeper picker replaces the view. Its callback
        // switches to the chosen principal and only then resumes the chain.
        if (!_delegationManager.IsWorkingAsDelegate)
        {
          _viewManager.TopViewModel()?.RequestBusyIndicator(false);
          await _viewManager.ReplaceView(new MyTimekeepersViewModel(async user =>
          {
            await _delegationManager.SwitchPrincipal(user);
            await next.Invoke();
          }, true));
          return;
        }

        // Already working as a delegate: permissions are refreshed from the principal before the
        // chain continues.
        await _delegationManager.UpdateAssistantPermissionsFromPrincipal();
        await next.Invoke();

        return;
      }

      // Neither principal nor delegate: the chain stops. The modal's callback restarts the app
      // with true.
      _viewManager.TopViewModel()?.RequestBusyIndicator(false);
      await _viewManager.OpenModalView(ModalFactory.Ok("Not authorized",
        "You have not been authorized to use this App. If you believe this is not correct please contact your iTimekeep administrator.",
        async () => { await _navigationService.RestartApp(true); }, MessageType.Message));
    }
  }

  public class NavigateAddTimeWidget : INavigationItem, IEnableLogger
  {
    private readonly ILoadCoordinator _loadCoordinator;
    private readonly IAddTimeWidgetService _addTimeWidgetService;

    public NavigateAddTimeWidget(IAddTimeWidgetService? addTimeWidgetService = null, ILoadCoordinator? loadCoordinator = null)
    {
      _loadCoordinator = loadCoordinator ?? Factory.Resolve<ILoadCoordinator>();
      _addTimeWidgetService = addTimeWidgetService ?? Factory.Resolve<IAddTimeWidgetService>();
    }

    public string Name => "Navigate_AddTimeWidget";
    public int Order => 13;

    public async Task Invoke(Func<Task> next)
    {
      this.Log().Debug($"Executing Navigation Item {Order}: {Name}");
      // The GlobalInformation load is started but not awaited, so this step goes on while it runs.
      _loadCoordinator.EnsureLoadType(LoadCoordinator.LoadType.GlobalInformation).FireAndForgetSilent();

      DummyDatabinding.InitializeDummyDatabinding();
      // If we have work to do, don't continue navigation.
      // The logic will continue where we left off after adding time
      if (_addTimeWidgetService.ProcessAddTimeWidget(next)) return;

      await next.Invoke();
    }
  }
}
