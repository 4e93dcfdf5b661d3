using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    public partial class TimeEntryCell : BaseTimeEntryCell
    {

        /// <summary>
        /// Plain auto-property; setting it directly leaves SelectCommandProperty unchanged.
        /// </summary>
        public ICommand SelectCommand { get; set; }

        /// <summary>
        /// Bound values reach SelectCommand only through this callback, which copies each new value
        /// into the plain property.
        /// </summary>
        public static readonly BindableProperty SelectCommandProperty
       = BindableProperty.Create("SelectCommand", typeof(ICommand), typeof(TimeEntryCell),
        propertyChanged: (BindableObject b, object o, object n) =>
        {
            (b as TimeEntryCell).SelectCommand = (ICommand)n;
        });
    }
}
