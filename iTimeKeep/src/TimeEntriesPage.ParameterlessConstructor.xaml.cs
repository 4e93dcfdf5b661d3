/*
 * Defines a XAML-compiled page whose parameterless constructor only loads its markup.
 */
using iTimeKeep.Client.ViewModels;
using Xamarin.Forms.Xaml;

namespace iTimeKeep;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TimeEntriesPage : ContentPageBase<TimeEntriesViewModel>
{
	/// <summary>
	/// InitializeComponent builds the page's elements from its compiled XAML.
	/// </summary>
	public TimeEntriesPage() => InitializeComponent();
}
