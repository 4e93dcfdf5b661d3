using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    public partial class TimeEntryCell : BaseTimeEntryCell
    {

        /// <summary>
        /// Reads the bindable property, so the select button bound to it sees the bound command
        /// (a plain property copied in the change callback was still null when the button's binding read it).
        /// </summary>
        public ICommand SelectCommand { get => (ICommand)GetValue(SelectCommandProperty); set => SetValue(SelectCommandProperty, value); }

        public static readonly BindableProperty SelectCommandProperty
       = BindableProperty.Create("SelectCommand", typeof(ICommand), typeof(TimeEntryCell));
    }
}
