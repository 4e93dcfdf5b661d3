// Stand-in for the Rg.Plugins.Popup package (not served by NuGet here), written from the app's calls.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    /// <summary>
    /// The open popups, oldest first. As on a phone they form their own layer above the app's pages,
    /// outside the navigation and modal stacks the app manages; whoever draws the screen shows
    /// PopupStack over the current page. A popup joins the application's element tree (for its
    /// resources) and gets Appearing while open and Disappearing when closed.
    /// </summary>
    public class PopupNavigation
    {
        private readonly List<PopupPage> stack = new List<PopupPage>();

        public static PopupNavigation Instance { get; } = new PopupNavigation();

        public IReadOnlyList<PopupPage> PopupStack => stack;

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (!stack.Contains(page))
            {
                page.Parent = Application.Current;
                stack.Add(page);
                page.SendAppearing();
            }
            return Task.CompletedTask;
        }

        /// <summary>Closes the newest popup; nothing happens when none is open.</summary>
        public Task PopAsync(bool animate = true)
        {
            return stack.Count == 0 ? Task.CompletedTask : RemovePageAsync(stack[stack.Count - 1], animate);
        }

        public async Task PopAllAsync(bool animate = true)
        {
            while (stack.Count > 0)
            {
                await RemovePageAsync(stack[stack.Count - 1], animate);
            }
        }

        /// <summary>Closes the given popup wherever it is in the stack; a page not open is ignored.</summary>
        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (stack.Remove(page))
            {
                page.SendDisappearing();
                page.Parent = null;
            }
            return Task.CompletedTask;
        }
    }
}
