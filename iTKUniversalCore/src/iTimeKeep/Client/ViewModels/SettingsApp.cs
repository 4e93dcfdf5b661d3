/*
 * Holds process-wide client state in one lazily created instance, including demo mode, the my-time
 * day range, notification and OCG flags, the global info object, a deep link and a timing trace.
 * AddTrace appends messages timed by a private stopwatch, and ResetTrace restarts that trace.
 * RefreshLastUsedDate compares the stored date with today's date and, when it changes, saves it
 * through ApplicationController and sends a telemetry event. Current always calls the constructor
 * with no argument, so telemetry comes from Factory.Resolve on first access.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using iTimeKeep.Client.Services;
using iTimeKeepContracts.v3;
using iTK_UniversalCore;
using iTK_UniversalCore.Controllers;

namespace iTimeKeep.Client.ViewModels
{
    /// <summary>
    /// Process-wide settings reached through Current(); the constructor is private.
    /// </summary>
    public class SettingsApp
    {
        /// <summary>
        /// Set once in the constructor and used only by RefreshLastUsedDate for the first-use
        /// event.
        /// </summary>
        private readonly ITelemetry _telemetry;
        
        public Dictionary<string, TrainingMessageModel> TrainingMessages { get; } = new Dictionary<string, TrainingMessageModel>();
        /// <summary>
        /// Started when the instance is built, so it measures from the first Current() call rather
        /// than from process start.
        /// </summary>
        public Stopwatch AppLoadingTime { get; } = Stopwatch.StartNew();
        /// <summary>
        /// Trace values are milliseconds on this stopwatch, and after ResetTrace they count from
        /// that reset.
        /// </summary>
        private Stopwatch TraceTime { get; } = Stopwatch.StartNew();
        public Dictionary<string, string> Trace { get; private set; } = new Dictionary<string, string>();
        /// <summary>
        /// Becomes the key prefix: two AddTrace("load") calls give the keys "1-load" and "2-load"
        /// with their elapsed times as values.
        /// </summary>
        private int traceIndex = 1;
        
        private SettingsApp(ITelemetry? telemetry = null)
        {
            _telemetry = telemetry ?? Factory.Resolve<ITelemetry>();
        }

        private static SettingsApp _settingsApp;

        public static SettingsApp Current()
        {
            // Lazy creation is not synchronized, so parallel first calls can create separate
            // instances.
            return _settingsApp ?? (_settingsApp = new SettingsApp());
        }

        public bool InDemoMode { get; set; }

        public string MyTimeFirstDay { get; set; }
        public string MyTimeLastDay { get; set; }

        public bool EnableInAppNotifications { get; set; }

        private GlobalInformation _theGlobalInfo = new GlobalInformation();

        public GlobalInformation GlobalInfo
        {
            get
            {
                return _theGlobalInfo;
            }
            set
            {
                _theGlobalInfo = value;
            }
        }
        
        public string LatestKnownSubscriptionResturl { get; set; }

        // OCG Fields
        public string OcgApiKey { get; set; }
        public bool OcgAllowInAppValidation { get; set; }
        public DeepLink Link { get; set; }
        public bool DisplayOcgStatusFilter { get; set; }

        public void AddTrace(string message)
        {
            try
            {
                if (Trace == null)
                    Trace = new Dictionary<string, string>();
                // The running index keeps keys unique; an exception from Add is swallowed, so
                // tracing never throws.
                Trace.Add($"{traceIndex}-{message}", TraceTime.ElapsedMilliseconds.ToString());
                ++traceIndex;
            } catch { }
        }

        /// <summary>
        /// The index, dictionary and stopwatch are reset together so that keys restart at "1-" and
        /// times restart near zero.
        /// </summary>
        public void ResetTrace()
        {
            traceIndex = 1;
            Trace = new Dictionary<string, string>();
            TraceTime.Restart();
        }
        
        public Task RefreshLastUsedDate()
        {
            // LastUsedDate starts null, so the first call in a process always saves and sends the
            // event.
            var today = iTimeKeepUtils.FormatDateOnly(System.DateTime.Now);
            // Compares local date strings, so the save and telemetry event run at most once per
            // day in this process.
            if (LastUsedDate != today)
            {
                // The date is stored before the save call, so a failing save does not cause a
                // retry later that day.
                LastUsedDate = today;
                var api = new ApplicationController();
                api.SaveLastUsedDate();
                TrackCustomEvents.FirstUseOfTheDay(_telemetry);
            }
            // All the work runs synchronously, so a completed task is returned.
            return Task.CompletedTask;
        }
        
        public string LastUsedDate { get; set; }
        
        public bool AppTrackingPermissionDenied { get; set; }
    }
}
