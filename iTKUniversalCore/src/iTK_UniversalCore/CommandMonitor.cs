using System;
using System.Collections.Generic;
using Splat;

namespace iTK_UniversalCore
{
	/// <summary>
	/// Lets a group of commands share one slot so only one runs at a time, and optionally ignores
	/// commands for a set time after each one finishes.
	/// </summary>
	public class CommandMonitor : IEnableLogger
	{
		private ICommandSync _owner;
		private readonly object _lockObject = new object();
		private int _commandThrottleInMs;
		private DateTime _ignoreUntil = DateTime.MinValue;

		public virtual bool Enter(ICommandSync owner)
		{
			// Simple first check is non lock - we do not enforce anything here anyway as the locked portion will handle it
			if (_owner != null)
				return false;

			// Throttle check: with 500 ms set and a command finishing at 12:00:00.000, any Enter
			// before 12:00:00.500 is refused.
			if (_commandThrottleInMs > 0 && DateTime.Now < _ignoreUntil)
			{
				this.Log().Debug("Ignoring Command [" + owner.GetCommandName() + "] Due to Throttling (Ignoring until [" + _ignoreUntil + "])");
				return false;
			}

			// TryEnter does not wait; contention counts as busy and the command is dropped, not
			// queued.
			if (!System.Threading.Monitor.TryEnter(_lockObject))
				return false;
			try
			{
				// double check inside the lock
				if (_owner != null)
					return false;
				_owner = owner;
				return true;
			}
			finally
			{
				System.Threading.Monitor.Exit(_lockObject);
			}
		}

		public virtual void Exit(ICommandSync owner)
		{
			// cheap out if we don't own
			if (_owner == null)
				return;

			System.Threading.Monitor.Enter(_lockObject);
			try
			{
				if (_owner == null)
					return;

				// Only the current owner can release the slot; Exit from any other command has no
				// effect.
				if (ReferenceEquals(_owner, owner))
				{
					if (_commandThrottleInMs > 0)
					{
						// The throttle window starts when a command finishes, not when it starts.
						_ignoreUntil = DateTime.Now.AddMilliseconds(_commandThrottleInMs);
						this.Log().Debug("[" + _owner.GetCommandName() + "] Finished, Ignoring Further Commands Until [" + _ignoreUntil + "]");
					}

					_owner = null;
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(_lockObject);
			}
		}

		private static void Synchronize(IList<ICommandSync> commands, CommandMonitor theMonitor)
		{
			foreach (var ps in commands)
			{
				ps.SetCommandMonitor(theMonitor);
			}
		}

		/// <summary>
		/// Synchronizes a series of Psl Commands such that only one can run at a time.  Essentially if
		/// any one of the commands tells it to execute, it will execute and prevent the others from
		/// executing until the first command has finished.
		/// </summary>
		/// <param name="commands">Psl&lt;object&gt;s to synchronize such that only one executes at a time</param>
		/// <param name="throttleInMS">Ignore Additional Calls For x MS After Executed (Or Throttle to an average of x/2 ms)</param>
		public static void Synchronize_Single(IList<ICommandSync> commands, int throttleInMS = 0)
		{
			var theMonitor = new CommandMonitor() { _commandThrottleInMs = throttleInMS };
			Synchronize(commands, theMonitor);
		}
	}

	/// <summary>
	/// Default monitor for every new AsyncCommand: no exclusion and no throttling.
	/// </summary>
	public class NoCommandSync : CommandMonitor
	{
		public override bool Enter(ICommandSync owner)
		{
			return true;
		}

		public override void Exit(ICommandSync owner)
		{
			// do nothing
		}
	}
}
