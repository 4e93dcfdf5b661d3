/*
 * Holds app-wide state as a single lazily created instance. The first read of Model builds it with
 * services resolved from Factory and runs Initialize, and later reads return the same object. User
 * and subscription ids live in the vault service and raise change notification only when the value
 * differs. The service properties call Factory.Resolve on every read, and NeedsTimecardRefresh
 * compares LastTimecardRefreshTimeUTC with the current UTC time.
 */
using System;
using System.Runtime.CompilerServices;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using Newtonsoft.Json;
using Splat;

namespace iTK_UniversalCore
{
    public class ApplicationModel : ObservableObject, IEnableLogger
    {
		private static ApplicationModel _model;
        public static ApplicationModel Model
        {
            get
            {
                if (_model == null)
                {
					_model = new ApplicationModel();
					// Initialize must run after the constructor has set both services, because it
					// reads _alvatiaWebApiService to identify the telemetry environment.
					_model.Initialize();
                }
                return _model;
            }
        }


		private readonly IAlvatiaWebApiService _alvatiaWebApiService;
		private readonly IVaultService _vaultService;


        private ApplicationModel(
					IVaultService vaultService = null,
					IAlvatiaWebApiService alvatiaWebApiService = null)
		{
            // A null argument falls back to Factory, so the parameterless call from Model gets the
            // registered services.
            _vaultService = vaultService ?? Factory.Resolve<IVaultService>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
		}



		private void Initialize()
		{
            DummyDatabinding.InitializeDummyDatabinding();
            TheTimescoreRefreshHelper = new TimescoreRefreshHelper();
            Telemetry.IdentifyEnvironment(_alvatiaWebApiService.CurrentServerLocationId);
        }





        public ISystemTimer SystemTimer
        {
            get { return Factory.Resolve<ISystemTimer>(); }
        }

        public ITelemetry Telemetry
        {
            get { return Factory.Resolve<ITelemetry>(); }
        }

        public IWearableSecureStorage WearableSecureStorage
        {
            get { return Factory.Resolve<IWearableSecureStorage>(); }
        }

        public IRealTime RealTimeMessages
        {
            get { return Factory.Resolve<IRealTime>(); }
        }



        public int UserId
        {
            get => _vaultService.UserId;
            set
            {
                if (value != _vaultService.UserId)
                {
                    _vaultService.UserId = value;
                    OnPropertyChanged();
                }
            }
        }

        public int SubscriptionId
        {
            get => _vaultService.SubscriptionId;
            set
            {
                if (value != _vaultService.SubscriptionId)
                {
                    _vaultService.SubscriptionId = value;
                    OnPropertyChanged();
                }
            }
        }


        public TimescoreRefreshHelper TheTimescoreRefreshHelper { get; private set; }




        public DateTime LastTimecardRefreshTimeUTC { get; set; }

        public bool NeedsTimecardRefresh
        {
            get
            {
                // A refresh is due once eight hours or more have passed; for example, a last
                // refresh at 01:00 UTC and a current time of 09:00 UTC give 8.0 hours and true.
                // Until it is first assigned, the property holds DateTime.MinValue, so this
                // reports true.
                if ((DateTime.UtcNow - LastTimecardRefreshTimeUTC).TotalHours >= 8)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
