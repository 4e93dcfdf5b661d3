using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace iTK_UniversalCore
{
	/// <summary>
	/// Base of the bindable objects: raises PropertyChanged when a property is set to a new value.
	/// </summary>
	public class ObservableObject : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Stores the value and, when it differs from the old one, raises PropertyChanged, then runs onChanged.
		/// </summary>
		protected bool SetValue<T>(ref T backingField, T value, [CallerMemberName] string propertyName = null, Action onChanged = null)
		{
			if (EqualityComparer<T>.Default.Equals(backingField, value))
				return false;

			backingField = value;
			OnPropertyChanged(propertyName);
			onChanged?.Invoke();
			return true;
		}

		protected bool SetValue<T>(ref T backingField, T value, Action onChanged, [CallerMemberName] string propertyName = null)
		{
			return SetValue(ref backingField, value, propertyName, onChanged);
		}
	}
}
