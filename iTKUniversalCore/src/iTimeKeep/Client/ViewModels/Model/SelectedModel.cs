/*
 * Wraps any model with an observable selection flag; the element is set once in the constructor,
 * which also writes the flag field directly, while later flag changes go through SetValue.
 */
using System.Runtime.CompilerServices;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels.Model
{
	public class SelectedModel<TModel> : ObservableObject
	{
		private bool _isSelected;
		private TModel _element;

		public SelectedModel(TModel element, bool isSelected = false)
		{
			Element = element;
			_isSelected = isSelected;
		}

		public bool IsSelected
		{
			get { return _isSelected; }
			set { SetValue(ref _isSelected, value); }
		}

		public TModel Element
		{
			get { return _element; }
			private set { SetValue(ref _element, value); }
		}
	}
}
