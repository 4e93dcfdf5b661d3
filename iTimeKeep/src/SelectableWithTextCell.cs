/*
 * A cell that pushes a page listing its Options when tapped, titled with the cell's Text, and pops
 * that page when an option is selected. Every tap reuses the same ListView in a new page.
 */
using System;
using Xamarin.Forms;

namespace iTimeKeep
{
    public class SelectableWithTextCell : CustomTextCellWithDetail
    {
        public ListView Options
        {
            get;
            private set;
        }

        public DataTemplate Option
        {
            get;
            private set;
        }

        public SelectableWithTextCell(INavigation navigation)
        {
            Option = new DataTemplate(typeof(CustomTextCellWithDetail));
            Options = new ListView() { ItemTemplate = Option };

            this.Tapped += async (sender, e) =>
            {
                await OpenOptions(navigation);
            };

            // Any selection pops the top page; the chosen item is not recorded here.
            Options.ItemSelected += async (sender, e) =>
            {
                await navigation.PopAsync();
            };

            DetailColor = Color.Gray;
        }


		private async System.Threading.Tasks.Task OpenOptions(INavigation navigation)
		{
			(Options.Parent as Layout<View>)?.Children.Remove(Options);
			ContentPage options = new SelectableContentPage(navigation) { Content = new StackLayout { Children = { Options }, Padding = 10d, BackgroundColor = Color.White }, Title = Text };
			await navigation.PushAsync(options);
		}
	}

}
