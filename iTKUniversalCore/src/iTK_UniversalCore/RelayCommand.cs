using System;
using System.Windows.Input;

namespace iTK_UniversalCore
{
	/// <summary>
	/// A command that runs a delegate; the predicate, if any, decides whether it can run.
	/// </summary>
	public class RelayCommand<T> : ICommand, IRaiseCanExecuteChanged
	{
		private readonly Action<T> _execute;
		private readonly Func<T, bool> _canExecute;

		public RelayCommand(Action<T> execute, Func<T, bool> canExecute = null)
		{
			_execute = execute;
			_canExecute = canExecute;
		}

		public event EventHandler CanExecuteChanged;

		public bool CanExecute(object parameter)
		{
			return _canExecute == null || _canExecute((T)parameter);
		}

		public void Execute(object parameter)
		{
			_execute((T)parameter);
		}

		public void RaiseCanExecuteChanged()
		{
			CanExecuteChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
