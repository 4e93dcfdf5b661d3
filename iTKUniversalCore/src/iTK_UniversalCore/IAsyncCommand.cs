using System.Threading.Tasks;
using System.Windows.Input;

namespace iTK_UniversalCore
{
	/// <summary>
	/// A command whose execution can be awaited.
	/// </summary>
	public interface IAsyncCommand<T> : ICommand, ICommandSync
	{
		Task ExecuteAsync(T obj);
		ICommand Command { get; }
		bool IsExecuting { get; }
		bool TrackExecution { get; set; }
		void RaiseCanExecuteChanged();
	}

	/// <summary>
	/// A command without a parameter.
	/// </summary>
	public interface IAsyncCommand : IAsyncCommand<object>
	{
		Task ExecuteAsync();
	}

	/// <summary>
	/// A command that a CommandMonitor can hold, so that commands sharing one monitor run one at a time.
	/// </summary>
	public interface ICommandSync
	{
		void SetCommandMonitor(CommandMonitor theMonitor);
		string GetCommandName();
	}
}
