using System.Linq;
using Xamarin.Forms;

namespace iTimeKeep
{
    /// <summary>A day button of the calendar: the date it stands for.</summary>
    public class CalendarItem : Button
    {
        public int Day { get; set; }
        public int Month { get; set; }
        public int Year { get; set; }
    }

    public static class LayoutExtensions
    {
        /// <summary>Removes the grid's children of type T (the calendar's day buttons), keeping the others.</summary>
        public static void RemoveAllChildrenOf<T>(this Grid grid) where T : View
        {
            foreach (var child in grid.Children.OfType<T>().ToList())
                grid.Children.Remove(child);
        }
    }
}
