/*
 * Builds a list cell showing a caption and a right-aligned value beside a date picker that is
 * never shown. Tapping anywhere on the cell focuses that hidden picker, so its date dialog opens
 * even though the picker itself cannot be touched.
 */
using System;
using Xamarin.Forms;

namespace iTimeKeep
{
    public class DateCell : ViewCell
    {
        public DatePicker DatePicker { get; private set; }

        public Label TextLabel { get; private set; }

        public Label ValueLabel { get; private set; }


        public DateCell()
        {
            DatePicker = new DatePicker();
            // The picker is invisible, so forwarding the cell tap to Focus is how the user reaches
            // the date choice from this cell.
            this.Tapped += async (object sender, EventArgs e) =>
            {
                DatePicker.Focus();
            };

            //A Caption the user sees

            TextLabel = new Label();

            //Some Text Showing Value
            Label valueLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                TextColor = Colors.SecondaryAccentColor,
                VerticalTextAlignment = TextAlignment.Center
            };
            // Kept as a property so callers can set the value text shown on the right.
            ValueLabel = valueLabel;

            //Add Event Handlers to date select
            DatePicker.DateSelected += (s, e) =>
            {
            };

            //Display Forms element on the screen
            DatePicker.IsVisible = false;
            // Children go in as caption, picker, value; EndAndExpand pushes the value label to the
            // right edge, and the hidden picker takes no space.
            StackLayout cellWrapper = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = (double)12

            }; cellWrapper.Children.Add(TextLabel); cellWrapper.Children.Add(DatePicker); cellWrapper.Children.Add(ValueLabel);
            View = cellWrapper;
        }
    }
}
