/*
 * Implements both logging interfaces as a no-op. Each Write overload and both watch methods have
 * empty bodies, so calls return without recording anything. The flag and setting properties are
 * get-only with no initializer or constructor, so they keep their defaults.
 */
using Splat;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace iTimeKeep.Client
{
    public class TimeKeepLogger : ITimeKeepLogger, ILogger
    {
        /// <summary>
        /// Settable, but none of the methods shown read it.
        /// </summary>
        public LogLevel Level { get; set; }

        Dictionary<string, System.Tuple<Stopwatch, string>> _watches = new Dictionary<string, System.Tuple<Stopwatch, string>>();//This watch is an iTimeKeep internal stop watch, used to monitor performance without the need to use Segment.com

        public void Write([Localizable(false)] string message, LogLevel logLevel)
        {

        }

        public void Write(Exception exception, [Localizable(false)] string message, LogLevel logLevel)
        {

        }

        public void Write([Localizable(false)] string message, [Localizable(false)] Type type, LogLevel logLevel)
        {

        }

        public void Write(Exception exception, [Localizable(false)] string message, [Localizable(false)] Type type, LogLevel logLevel)
        {

        }

        /// <summary>
        /// When the caller omits memberName, the compiler fills it with the calling member's name.
        /// </summary>
        public void StartWatch(string key, [CallerMemberName] string memberName = "", string reasonToStartWatch = "")
        {

        }

        public void StopWatch(string key, [CallerMemberName] string memberName = "", string reasonToStopWatch = "")
        {

        }

        /// <summary>
        /// With nothing assigned, the bool properties read false and ForceLocationId reads null.
        /// </summary>
        public bool RethrowExceptions { get; }

        public bool ForceTraining { get; }

        public string ForceLocationId { get; }

        public bool ForceSubscriptionPick { get; }

        public bool ForceEula { get; }

        public bool ForceSlideShow { get; }

        public bool DebugMode { get; }

        public bool SimulateNoInternet { get; }

    }

}
