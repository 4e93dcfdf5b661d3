/*
 * Wraps an async delegate as a bindable command that guards each run, times it and reports
 * failures. ExecuteAsync is the single path: Execute from bindings and the parameterless overload
 * both funnel into it. It asks the CommandMonitor for entry, runs the delegate, and tracks
 * duration and exceptions through the owner view model. In finally it releases the monitor and
 * re-raises CanExecuteChanged. The non-generic class adapts a parameterless Func<Task> by ignoring
 * the argument.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using iTK_UniversalCore.ViewModels;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using Splat;

namespace iTK_UniversalCore
{
	public class AsyncCommand : AsyncCommand<object>, IAsyncCommand
	{
		public AsyncCommand(Func<Task> executeMethod, string commandName = null, ViewModelBase ownerViewModel = null, bool allowOffline = false) 
			: base(_ => executeMethod(), commandName, ownerViewModel, allowOffline)
		{
		}

		public AsyncCommand(Func<Task> executeMethod, Func<bool> canExecuteMethod, string commandName, ViewModelBase ownerViewModel, bool allowOffline = false)
			: base(_ => executeMethod(), _ => canExecuteMethod(), commandName, ownerViewModel, allowOffline)
		{
		}

		public Task ExecuteAsync()
		{
			return ExecuteAsync(null);
		}
	}

	public class AsyncCommand<T> : ObservableObject, IAsyncCommand<T>, IRaiseCanExecuteChanged, ICommandSync, ICommand, IEnableLogger
	{
		private readonly Func<T, Task> _executeMethod;
		private readonly Func<T, bool> _canExecuteMethod;
		/// <summary>
		/// Its execute action is empty; it exists only to hold CanExecuteChanged subscribers and
		/// raise them.
		/// </summary>
		private readonly RelayCommand<T> _underlyingCommand;
		private bool _isExecuting;
		private string CommandName { get; set; }
		private CommandMonitor CommandSync { get; set; }
		private ViewModelBase OwnerViewModel { get; set; }
		private readonly bool _allowOffline;


		public bool TrackExecution { get; set; }

		public AsyncCommand(Func<T, Task> executeMethod, string commandName = null, ViewModelBase ownerViewModel = null, bool allowOffline = false) 
			: this(executeMethod, null, commandName, ownerViewModel, allowOffline)
		{
		}

		public AsyncCommand(Func<T, Task> executeMethod, Func<T, bool> canExecuteMethod, string commandName, ViewModelBase ownerViewModel, bool allowOffline=false)
		{
			_executeMethod = executeMethod;
			_canExecuteMethod = canExecuteMethod;
			_underlyingCommand = new RelayCommand<T>(x => { }, canExecuteMethod);
			CommandName = commandName;
			// The default monitor admits every call, so commands run unsynchronized until
			// SetCommandMonitor installs a shared monitor, as CommandMonitor.Synchronize_Single
			// does.
			CommandSync = new NoCommandSync();
			OwnerViewModel = ownerViewModel;
			TrackExecution = true;
			_allowOffline = allowOffline;
		}

		public void SetCommandMonitor(CommandMonitor theMonitor)
		{
			CommandSync = theMonitor;
		}

		public async Task ExecuteAsync(T obj)
		{
			// A blocked owner drops the call before the monitor is entered, so nothing needs
			// releasing; the same holds when Enter refuses just below.
			if (OwnerViewModel != null && OwnerViewModel.BlockAllCommands)
				return;

			if (!CommandSync.Enter(this))
				return;

			try
			{
				// This check sits inside try so that the finally block still exits the monitor
				// that was just entered.
				if (!_allowOffline)
				{
					if (OwnerViewModel != null && OwnerViewModel.Offline)
					{
						await OwnerViewModel.ViewManager.OpenModalView(ModalFactory.Ok("Offline", "This action cannot be executed offline"));
						return;
					}
				}
				
				this.Log().Debug("Executing [" + this.CommandName + "]");
				IsExecuting = true;

				// Raised after IsExecuting flips so bound controls re-query CanExecute, which
				// returns false while running when no predicate was supplied.
				RaiseCanExecuteChanged();
                var start = DateTime.UtcNow;

				await _executeMethod(obj);

			    var end = DateTime.UtcNow;

			    // Only runs that complete are timed; a delegate that throws jumps to catch and
			    // records no duration.
			    if (TrackExecution)
			    {
			        TrackCommandExecution(start, end);
			    }
			}
			catch(Exception e)
			{
				// Tags the exception so the tracked report names the failing command.
				e.Data["CommandName"] = CommandName;

				if (OwnerViewModel != null)
				{
					OwnerViewModel.EventTracker.TrackException(e);
				    // When the logger asks for a rethrow, the exception leaves ExecuteAsync after
				    // tracking, and finally still resets state; otherwise the user sees a modal
				    // that includes the exception message.
				    if (Factory.Resolve<ITimeKeepLogger>().RethrowExceptions)
				    {
				        throw;
				    }

				    if (OwnerViewModel != null)
				    {
				        await OwnerViewModel.ViewManager.OpenModalView(ModalFactory.Ok("Unexpected Error!", "There was an unexpected error processing your request. Please try again and contact customer support if the problem persists. Additional information is included below:" + Environment.NewLine + Environment.NewLine + e.Message));
				    }
				}
			}
			finally
			{
				IsExecuting = false;
				CommandSync.Exit(this);
				RaiseCanExecuteChanged();
				this.Log().Debug("[" + CommandName + "] Finished Executing");
			}
		}

		private void TrackCommandExecution(DateTime start, DateTime end)
		{
			// Difference of two UTC readings; for example, an end reading 250 ms after the start
			// records 250.
			var durationInMs = (end - start).TotalMilliseconds;
			
			OwnerViewModel?.EventTracker.TrackEvent(TelemetryEventData.Create(CommandName, "Command")
				.AddProperty("DurationInMilliseconds", durationInMs));
		}

		#region ICommand Implementation

		public ICommand Command
		{
			get { return this; }
		}

		public bool CanExecute(object parameter)
		{	
			if (_canExecuteMethod != null)
			{
				// Casts the raw parameter to T; when a custom predicate is given, IsExecuting is
				// not consulted.
				return _canExecuteMethod((T)parameter);
			}

			// If no execute predicate is defined, we assume that the command can always execute when it is not already executing
			return !IsExecuting;
		}

		public bool IsExecuting
		{
			get { return _isExecuting; }
			set
			{
				if (_isExecuting != value)
				{
					_isExecuting = value;
					OnPropertyChanged("IsExecuting");
				}
			}
		}

		public event EventHandler CanExecuteChanged
		{
			add { _underlyingCommand.CanExecuteChanged += value; }
			remove { _underlyingCommand.CanExecuteChanged -= value; }
		}

		/// <summary>
		/// async void because ICommand.Execute returns void; the await still runs the full
		/// ExecuteAsync sequence.
		/// </summary>
		public async void Execute(object parameter)
		{
			await this.ExecuteAsync((T)parameter);
		}

		public void RaiseCanExecuteChanged()
		{
			_underlyingCommand.RaiseCanExecuteChanged();
		}

		#endregion
		
		public string GetCommandName()
		{
			return CommandName;
		}
	}
}
