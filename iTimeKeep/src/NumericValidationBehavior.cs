/*
 * Limits an Entry to digits and '-', with at most three characters, or four when the text starts
 * with '-'.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace iTimeKeep
{
    public class NumericValidationBehavior : Behavior<Entry>
    {
        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;

            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;

            base.OnDetachingFrom(entry);
        }

        static void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            if (string.IsNullOrWhiteSpace(args.NewTextValue))
                return;

            var isValid = ((Entry)sender).Text.StartsWith("-") ? ((Entry)sender).Text.Length < 5 : ((Entry)sender).Text.Length < 4;
            // An invalid value loses only its last character, but setting Text raises TextChanged
            // again, so trimming repeats: pasting "12345" becomes "1234", then "123".
            isValid = args.NewTextValue.ToCharArray().All(x => char.IsDigit(x) || x == '-') && isValid;
            ((Entry)sender).Text = isValid ? args.NewTextValue : args.NewTextValue.Remove(args.NewTextValue.Length - 1);
        }
    }
}
