/*
 * Defines a separate Entry type for description text without adding any behavior.
 */
using Xamarin.Forms;

namespace iTimeKeep
{
    public class DescriptionEntryField : Entry
    {
        public DescriptionEntryField() : base() { }
    }
}
