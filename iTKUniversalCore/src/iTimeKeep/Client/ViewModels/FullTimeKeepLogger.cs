/*
 * Sends every log write to the app settings trace through AddTrace. The exception overloads append
 * the exception text to the message, and the type overloads drop the type.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using iTimeKeep.Client.Services;
using Splat;

namespace iTimeKeep.Client.ViewModels
{
	public class FullTimeKeepLogger : ITimeKeepLogger,ILogger
	{
		private Dictionary<string, System.Tuple<Stopwatch, string>> _watches = new Dictionary<string, System.Tuple<Stopwatch, string>>();
		public FullTimeKeepLogger()
		{
		}

		public bool RethrowExceptions { get; }
		public bool ForceTraining { get; }
		public string ForceLocationId { get; }
		public bool ForceSubscriptionPick { get; }
		public bool ForceEula { get; }
		public bool ForceSlideShow { get; }
		public bool DebugMode { get; }
		public bool SimulateNoInternet { get; }
		public LogLevel Level { get; set; }

		public void StartWatch(string key, [CallerMemberName] string memberName = "",
			string reasonToStartWatch = "")
		{
		}

		public void StopWatch(string key, [CallerMemberName] string memberName = "", string reasonToStopWatch = "")
		{
		}

		/// <summary>
		/// Neither logLevel nor the Level property is checked, so every message reaches the trace
		/// whatever its level.
		/// </summary>
		public void Write([Localizable(false)] string message, LogLevel logLevel)
		{
			SettingsApp.Current().AddTrace(message);
		}

		/// <summary>
		/// The concatenation uses the exception's ToString, so the message is followed by a space
		/// and then the exception's type, message and stack trace.
		/// </summary>
		public void Write(System.Exception exception, [Localizable(false)] string message, LogLevel logLevel)
		{
			Write(message + " " + exception, logLevel);
		}

		/// <summary>
		/// The type argument is discarded and only the message is traced.
		/// </summary>
		public void Write([Localizable(false)] string message, [Localizable(false)] System.Type type, LogLevel logLevel)
		{
			Write(message, logLevel);
		}

		public void Write(System.Exception exception, [Localizable(false)] string message, [Localizable(false)] System.Type type, LogLevel logLevel)
		{
			Write(message + " " + exception, logLevel);
		}
	}
}
