using iTimeKeep.Client;

namespace iTK_UniversalCore.ViewModels
{
    /// <summary>
    /// This is a class where we are exporting information about the buttons of the keyboard within the keyboardControlLibrary
    /// We could use this information from keyboardManagerModel inside keyboardControlLibrary, but online, that's not
    /// going to be OPInterfaceIndependent
    /// </summary>
    public class ButtonInfo : ObservableObject
    {
        bool _isVisible = true;
        bool _isEnable = true;
        public ButtonInfo(KeyboardManager.Buttons buttonId, string label, bool isVisible)
        {
            ButtonId = buttonId;
            Label = label;
            IsVisible = isVisible;
        }
        public KeyboardManager.Buttons ButtonId { get ; set ; }

        string _label;
        public string Label
        {
            get => _label;
            set
            {
                // Notifies only on a real change, so that refreshing all the labels does not raise
                // redundant events.
                if (value != _label)
                {
                    _label = value;
                    OnPropertyChanged(nameof(Label));
                }
            }
        }

        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                SetValue(ref _isVisible, value);
            }
        }

        public bool IsEnable
        {
            get
            {
                return _isEnable;
            }
            set
            {
                SetValue(ref _isEnable, value);
            }
        }



        /// <summary>
        /// Raises both flags even when they are unchanged, so bound views can resync after a
        /// rebuild.
        /// </summary>
        public void RaiseAllProperties()
        {          
            OnPropertyChanged(nameof(IsEnable));
            OnPropertyChanged(nameof(IsVisible));
        }
    }
}
