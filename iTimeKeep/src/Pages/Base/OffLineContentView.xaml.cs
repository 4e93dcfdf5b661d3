using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep.Pages.Base
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OffLineContentView : ContentView
    {
        public OffLineContentView()
        {
            InitializeComponent();
            // Hide the banner until a value arrives. Offline defaults to false, and the change
            // callback never fires for the default, so the callback alone cannot hide it.
            labelOffline.IsVisible = false;
        }

        /// <summary>
        /// Offline Bindable Property. Contains Offline Status of App
        /// </summary>
        public static readonly BindableProperty OfflineProperty = BindableProperty.Create(
            "Offline",
            typeof(bool),
            typeof(OffLineContentView),
            false,
            propertyChanged: OfflineChangedDelegate,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Offline Dependency Property
        /// </summary>
        public bool Offline
        {
            get => (bool)GetValue(OfflineProperty);
            set => SetValue(OfflineProperty, value);
        }

        /// <summary>
        /// Listener for Change of Dependency Offline Property
        /// </summary>
        /// <param name="bindable">Calling OffLineContentView Object</param>
        /// <param name="oldValue">oldValue "true" or "false"</param>
        /// <param name="newValue">newValue "true" or "false"</param>
        static void OfflineChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            // The property is typed bool, so newValue is always a bool. This value and the
            // OffLineStatus binding both write the same IsVisible, so whichever writes last wins.
            var offline = (bool)newValue;
            ((OffLineContentView)bindable).labelOffline.IsVisible = offline;
        }
    }
}
