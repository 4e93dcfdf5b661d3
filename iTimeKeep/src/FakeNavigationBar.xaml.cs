using System.Windows.Input;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class FakeNavigationBar : ContentView
    {
        public FakeNavigationBar ()
        {
            InitializeComponent ();

            // Both buttons start hidden. HasBack's callback only runs when its value changes from
            // the default false, so it never hides the button on its own.
            backButton.IsVisible = false;
            actionButton.IsVisible = false;
        }

        /// <summary>
        /// The change callback copies every new title into labelTitle.Text, so the label mirrors
        /// Title after each set or binding update.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create ("Title", typeof (string), typeof (FakeNavigationBar), null, BindingMode.TwoWay, null, HandleBindingPropertyChangedDelegate);
        public string Title
        {
            get { return (string) GetValue (TitleProperty); }
            set { SetValue (TitleProperty, value); }
        }

        /// <summary>
        /// The cast is unconditional, so this callback assumes the property is only attached to a
        /// FakeNavigationBar.
        /// </summary>
        private static void HandleBindingPropertyChangedDelegate (BindableObject bindable, object oldValue, object newValue)
        {
            ((FakeNavigationBar) bindable).labelTitle.Text = (string) newValue;
        }


        public static readonly BindableProperty HasBackProperty = BindableProperty.Create ("HasBack", typeof (bool), typeof (FakeNavigationBar), false, BindingMode.TwoWay, null, HasBackBindingPropertyChangedDelegate, null, null, null);
        public bool HasBack
        {
            get { return (bool) GetValue (HasBackProperty); }
            set { SetValue (HasBackProperty, value); }
        }

        private static void HasBackBindingPropertyChangedDelegate (BindableObject bindable, object oldValue, object newValue)
        {
            ((FakeNavigationBar) bindable).backButton.IsVisible = (bool) newValue;
        }
        /// <summary>
        /// HasAction is a plain property with no bindable backing, so XAML bindings cannot target
        /// it. Its state lives only in the button's IsVisible.
        /// </summary>
        public bool HasAction
        {
            get { return actionButton.IsVisible; }
            set { actionButton.IsVisible = value; }
        }

        public static readonly BindableProperty BackCommandProperty = BindableProperty.Create ("BackCommand", typeof (ICommand), typeof (FakeNavigationBar), null, BindingMode.TwoWay, null, BackCommandBindingPropertyChangedDelegate, null, null, null);
        public ICommand BackCommand
        {
            get { return (ICommand) GetValue (BackCommandProperty); }
            set { SetValue (BackCommandProperty, value); }
        }

        /// <summary>
        /// Setting the button's Command lets taps run the command and ties the button's enabled
        /// state to CanExecute.
        /// </summary>
        private static void BackCommandBindingPropertyChangedDelegate (BindableObject bindable, object oldValue, object newValue)
        {
            ((FakeNavigationBar) bindable).backButton.Command = (ICommand) newValue;
        }

        public static readonly BindableProperty ActionCommandProperty = BindableProperty.Create ("ActionCommand", typeof (ICommand), typeof (FakeNavigationBar), null, BindingMode.TwoWay, null, ActionCommandBindingPropertyChangedDelegate, null, null, null);
        public ICommand ActionCommand
        {
            get { return (ICommand) GetValue (ActionCommandProperty); }
            set { SetValue (ActionCommandProperty, value); }
        }


        private static void ActionCommandBindingPropertyChangedDelegate (BindableObject bindable, object oldValue, object newValue)
        {
            ((FakeNavigationBar) bindable).actionButton.Command = (ICommand) newValue;
        }
        /// <summary>
        /// ActionText also has no bindable backing and is stored only as the button's text.
        /// </summary>
        public string ActionText { get { return actionButton.Text; } set { actionButton.Text = value; } }
    }
}
