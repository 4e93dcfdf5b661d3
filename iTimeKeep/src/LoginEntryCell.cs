/*
 * EntryCell carrying a plain, non-bindable IsPassword flag.
 */
using Xamarin.Forms;

namespace iTimeKeep
{
    public class LoginEntryCell : EntryCell
    {
        public bool IsPassword { get; set; }
    }
}
