/*
 * Wraps a single description entry in a padded cell and forwards taps on the cell to that entry,
 * so the keyboard opens for editing.
 */
using System;
using Xamarin.Forms;

namespace iTimeKeep
{
    public class DescriptionCell : ViewCell
    {
        public DescriptionEntryField DescriptionEntry { get; private set; }

        public DescriptionCell()
        {
            DescriptionEntry = new DescriptionEntryField();
            //Display Forms element on the screen
            StackLayout cellWrapper = new StackLayout
            {
                Padding = (double)10
            }; cellWrapper.Children.Add(DescriptionEntry);
            View = cellWrapper;
            // Without this, a tap on the padding around the entry would not focus it.
            this.Tapped += async (object sender, EventArgs e) =>
            {
                DescriptionEntry.Focus();
            };
        }
    }
}
