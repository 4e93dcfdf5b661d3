using System.Runtime.CompilerServices;
using Splat;

namespace iTimeKeep.Client
{
    /// <summary>
    /// Extends the Splat logger with debug switches, so one instance carries both logging and the
    /// flags read at startup.
    /// </summary>
    public interface ITimeKeepLogger : ILogger
    {
        bool RethrowExceptions { get; }
        //Extra Tools to debug memory leaks in App, StartWatch and StopWatch should be added everywhere you want to find memory leaks
        void StartWatch(string key, [CallerMemberName] string memberName = "", string reasonToStartWatch = "");
        /// <summary>
        /// Pass the same key given to StartWatch; memberName is filled in by the compiler from the
        /// caller when left out.
        /// </summary>
        void StopWatch(string key, [CallerMemberName] string memberName = "", string reasonToStopWatch = "");
        //Use this flag to force the communication of training template to activate training forcefully
        bool ForceTraining { get; }
        //Use this flag to force your iphone location to a specific locationID
        //used to test customer iOS 13 location updates (setting wont prompt)
        string ForceLocationId { get; }
        //Use this flag to force subscription picking on login
        bool ForceSubscriptionPick { get; }
        /// <summary>
        /// Forces the licence agreement screen to show even when it was already accepted.
        /// </summary>
        bool ForceEula { get; }
        //Use this flag to force showing start slide show animation
        bool ForceSlideShow { get; }
        //Use to work locals on apis and sqlite db instead of aws test that are casting to prod db
        bool DebugMode { get; }
        /// <summary>
        /// When true, code reading this flag should behave as if the device had no connection.
        /// </summary>
        bool SimulateNoInternet { get; }

    }
}
