/*
 * Code-behind for a Xamarin.Forms content view whose XAML layout is compiled at build time.
 */
namespace iTimeKeep
{
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class StatItemRowHeader : global::Xamarin.Forms.ContentView
    {
        public StatItemRowHeader ()
        {
            // Builds the XAML-declared child elements; they are unavailable until this runs.
            InitializeComponent ();
        }
    }
}
