/*
 * A draggable cell for Sharpnado's horizontal list view, with compiled XAML and a bindable command
 * property.
 */
using iTimeKeep.Client.ViewModels;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddEmptyCell : Sharpnado.HorizontalListView.RenderedViews.DraggableViewCell
    {
        /// <summary>
        /// Defaults to null, and one-way binding carries the command from the binding source into
        /// the cell but never back.
        /// </summary>
        public static readonly BindableProperty SelectedCommandProperty = BindableProperty.Create(nameof(SelectedCommand), typeof(ICommand), typeof(AddEmptyCell), default(ICommand), BindingMode.OneWay);
        public AddEmptyCell()
        {
            // Builds the compiled XAML layout, which must happen before any named child element is
            // used.
            InitializeComponent();
        }

        public ICommand SelectedCommand
        {
            get { return (ICommand)GetValue(SelectedCommandProperty); }
            set { SetValue(SelectedCommandProperty, value); }
        }
    }
}
