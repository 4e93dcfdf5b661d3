/*
 * Code-behind for a XAML-defined view, with its markup compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FreeTextSectionControl : ContentView
    {
        /// <summary>
        /// InitializeComponent builds the markup's elements; without it the view stays empty.
        /// </summary>
        public FreeTextSectionControl() => InitializeComponent();
    }
}
