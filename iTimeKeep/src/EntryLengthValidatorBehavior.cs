/*
 * Caps an Entry's text at MaxLength by putting back the previous text whenever a change makes it
 * longer.
 */
using Xamarin.Forms;

namespace iTimeKeep
{
    public class EntryLengthValidatorBehavior : Behavior<Entry>
    {
        public int MaxLength { get; set; }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);

            bindable.TextChanged += OnEntryTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            base.OnDetachingFrom(bindable);

            bindable.TextChanged -= OnEntryTextChanged;
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry) sender;
            if (entry.Text == null || entry.Text.Length <= MaxLength)
                return;

            // Unhooked while restoring so setting Text does not re-enter this handler. Example:
            // with MaxLength 3, pasting "abcd" over "ab" restores "ab".
            entry.TextChanged -= OnEntryTextChanged;
            entry.Text = e.OldTextValue;
            entry.TextChanged += OnEntryTextChanged;
        }
    }
}
