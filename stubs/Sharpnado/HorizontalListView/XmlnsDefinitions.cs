// Stand-in for the Sharpnado.Forms.HorizontalListView package (not served by NuGet here), written from the app's calls.
using Xamarin.Forms;

// The app's XAML names these views through the URL namespace (AddEmptyCell.xaml).
[assembly: XmlnsDefinition("http://sharpnado.com", "Sharpnado.HorizontalListView.RenderedViews")]
