/*
 * Extension and helper methods for a Xamarin.Forms app. They cover resource lookup, span
 * hit-testing, building pages and views from view models, navigation-stack queries,
 * attribute-driven modal checks, toolbar and animation helpers, and inserting an offline banner
 * into layouts. Resource lookups share one static cache, filled on first use from
 * Application.Current, so the application and its resources must exist before the first lookup.
 * Page creation tries explicit type matches first and then falls back to a naming convention
 * resolved by reflection. Several navigation helpers read Application.Current.MainPage and assume
 * it is either a MasterDetailPage whose Detail is a NavigationPage, or a NavigationPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using ContextMenu;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeep.Pages.Alerts.Views;
using iTimeKeep.Pages.TimeEntries.Views;
using iTK_UniversalCore;
using iTK_UniversalCore.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace iTimeKeep
{
    public static class ResourcesExtensions
    {
        /// <summary>
        /// Cache of every (key, value) pair from the application's resources, including merged
        /// dictionaries; it stays null until first read.
        /// </summary>
        private static List<Tuple<string, object>> _resourcesKeysAndValues;

        private static List<Tuple<string, object>> ResourcesKeysAndValues
        {
            // Builds the cache on first access and returns the same list afterwards, so resources
            // added to the application later are not seen by any lookup here.
            get
            {
                if (_resourcesKeysAndValues == null)
                {
                    _resourcesKeysAndValues = Application.Current.GatherResourcesKeys();
                }

                return _resourcesKeysAndValues;
            }
        }

        /// <summary>
        /// Searches the application-wide cache, not the dictionary it is called on. The first pair
        /// with a matching key wins, so a dictionary's own entries shadow those of its merged
        /// dictionaries. A value of exactly OnPlatform&lt;T&gt; goes through SelectOnPlatform. Any
        /// other value is cast to T, which throws InvalidCastException on a type mismatch. A
        /// missing key gives default(T).
        /// </summary>
        public static T FindResource<T>(this ResourceDictionary resourceDictionary, string key)
        {
            var resource = ResourcesKeysAndValues.FirstOrDefault(x => x.Item1 == key)?.Item2;

            if (resource != null)
            {
                if (resource.GetType() == typeof(OnPlatform<T>))
                {
                    return (resource as OnPlatform<T>).SelectOnPlatform();
                }

                return (T) resource;
            }

            return default(T);
        }

        /// <summary>
        /// Untyped form of the lookup: it returns the first cached value whose key matches, leaving
        /// OnPlatform values unresolved, or null when no key matches.
        /// </summary>
        public static object FindResource(this ResourceDictionary resourceDictionary, string key)
        {
            var resource = ResourcesKeysAndValues.FirstOrDefault(x => x.Item1 == key)?.Item2;

            if (resource != null)
            {
                return resource;
            }

            return null;
        }

        /// <summary>
        /// Reverse lookup: returns the key of the first cached resource equal to the view's current
        /// Style, or null if none matches.
        /// </summary>
        public static string FindStyleKeyFromResource(this View view)
        {
            return ResourcesKeysAndValues.FirstOrDefault(x => x.Item2.Equals(view.Style))?.Item1;
        }

        #region Private

        private static List<Tuple<string, object>> GatherResourcesKeys(this Application application)
        {
            var keysAndValues = GatherResourcesDictionary(application.Resources);

            return keysAndValues;
        }

        /// <summary>
        /// Collects pairs depth-first in this order: the dictionary's own entries, then each merged
        /// dictionary recursively, then whatever the MergedResources property yields. That order
        /// decides which entry FindResource returns when a key appears more than once.
        /// </summary>
        private static List<Tuple<string, object>> GatherResourcesDictionary(
            this ResourceDictionary resourceDictionary)
        {
            var resources = resourceDictionary.TransformResourceDictionary().ToList();

            if (resourceDictionary.MergedDictionaries.Any())
            {
                resources.AddRange(
                    resourceDictionary.MergedDictionaries.SelectMany(r => r.GatherResourcesDictionary()));
            }

            resources.AddRange(
                resourceDictionary
                    .GetMergedResources()
                    .Select(x => new Tuple<string, object>(x.Key, x.Value)));

            return resources;
        }

        private static IEnumerable<Tuple<string, object>> TransformResourceDictionary(
            this ResourceDictionary resourceDictionary)
        {
            return resourceDictionary
                .Select(x => new Tuple<string, object>(x.Key, x.Value));
        }

        /// <summary>
        /// Reads the MergedResources property by reflection, public or non-public, and casts its
        /// value to a sequence of key/value pairs.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, object>> GetMergedResources(
            this ResourceDictionary resourceDictionary)
        {
            return (IEnumerable<KeyValuePair<string, object>>) resourceDictionary.GetType().GetProperty("MergedResources",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.Public).GetValue(resourceDictionary);
        }

        #endregion
    }

    public static class SpanExtensions
    {
        /// <summary>
        /// Reads the non-public Regions list of the span's Region by reflection and returns its
        /// first rectangle, or a default Rectangle when the list is empty.
        /// </summary>
        public static Rectangle GetRectangleForSpan(this Span span)
        {
            var spatialElement = (ISpatialElement) span;
            var regions = ((IReadOnlyList<Rectangle>) spatialElement.Region.GetType()
                .GetProperty("Regions", System.Reflection.BindingFlags.NonPublic |
                                        System.Reflection.BindingFlags.Instance).GetValue(spatialElement.Region));

            return regions.FirstOrDefault();
        }

        /// <summary>
        /// Hit test whose margin extends only the bottom edge; left and top edges are inclusive,
        /// right and bottom exclusive.
        /// </summary>
        public static bool Contains(this Rectangle rect, Point point, int marginError = 0)
        {
            return Contains(rect, point.X, point.Y, marginError);
        }

        static bool Contains(Rectangle rect, double x, double y, int bottomMarginError = 0)
        {
            // Example: a rect with Top 0 and Height 20 plus a margin of 5 accepts y = 22 because
            // 22 < 20 + 5, while y = 25 is rejected.
            return x >= rect.Left && x < rect.Right && y >= rect.Top && y < rect.Bottom + bottomMarginError;
        }
    }

    public static class ViewManagerExtensions
    {
        /// <summary>
        /// Resolves the subscription service from the factory on every call and hands it to
        /// ShowCalendarView together with the missing-time flag.
        /// </summary>
        public static async Task ShowMonthlyBreakdownHandler(this IViewManager viewManager,
            bool isMissingTime = false)
        {
            var subscriptionService = Client.Factory.Resolve<ISubscriptionService>();
            await viewManager.ShowCalendarView(subscriptionService, isMissingTime);
        }

        /// <summary>
        /// Returns the type of the entry just below the top of the navigation stack, or the top
        /// entry's own type when the stack holds one entry; Last throws on an empty stack.
        /// </summary>
        public static Type NavigatingFrom(this IViewManager viewManager)
        {
            var navigationStack = viewManager.GetNavigationStack();
            if (navigationStack.Count > 1)
            {
                return navigationStack[navigationStack.Count - 2].GetType();
            }

            return navigationStack.Last().GetType();
        }

        /// <summary>
        /// True only when the stack has more than one entry and some entry's runtime type is
        /// exactly MyTimeViewModel; a single-entry stack gives false.
        /// </summary>
        public static bool CanPageBeDisposed(this IViewManager viewManager)
        {
            var navigationStack = viewManager.GetNavigationStack();

            if (navigationStack.Count > 1)
            {
                return navigationStack
                    .Select(x => x.GetType())
                    .Contains(typeof(MyTimeViewModel));
            }

            return false;
        }

        /// <summary>
        /// Known view models are matched in case order, and the first matching case wins;
        /// MyTimeViewModel gets a full master-detail shell rather than a single page. Every other
        /// view model falls through to the naming convention below.
        /// </summary>
        public static Page CreatePageFromViewModel(this ViewModelBase viewModel)
        {
            switch (viewModel)
            {
                case ProtectiveViewModel protectiveViewModel:
                    Splat.LogHost.Default.Write(
                        "CreatePageFromViewModel: Creating instance of ProtectivePage", Splat.LogLevel.Debug);
                    return new ProtectivePage(protectiveViewModel);
                case TimeEntriesViewModel timeEntriesViewModel:
                    Splat.LogHost.Default.Write(
                        "CreatePageFromViewModel: Creating instance of TimeEntriesPage", Splat.LogLevel.Debug);
                    return new TimeEntriesPage(timeEntriesViewModel);
                case MyTimeViewModel myTimeViewModel:
                    Splat.LogHost.Default.Write("CreatePageFromViewModel: Creating MasterDetailPage",
                        Splat.LogLevel.Debug);

                    return GetMyTimeViewModel(myTimeViewModel);
                case EditTimerViewModel editTimeViewModel:
                    return new EditTimePage(editTimeViewModel);
                case AddTimeWidgetViewModel addTimeWidgetViewModel:
                    return new EditTimePage(addTimeWidgetViewModel);
                case CategoryColorSelectorViewModel categoryColorSelectorViewModel:
                    return new CategoryColorSelectorPage(categoryColorSelectorViewModel);
            }

            Splat.LogHost.Default.Write(
                "CreatePageFromViewModel: Creating instance of " +
                viewModel.GetType().Name.Replace("ViewModel", "Page"), Splat.LogLevel.Debug);
            // Convention: in the type name every "ViewModel" becomes "Page", in the iTimeKeep
            // namespace, so SettingsViewModel maps to iTimeKeep.SettingsPage. With no
            // assembly-qualified name, Type.GetType searches only the calling assembly and
            // mscorlib. The page needs a constructor taking the view model.
            var type = Type.GetType("iTimeKeep." + viewModel.GetType().Name.Replace("ViewModel", "Page"));
            // The as-cast yields null when the created object is not a Page.
            var instance = Activator.CreateInstance(type, viewModel) as Page;
            
            return instance;
        }

        public static PopupPage CreateViewFromViewModel(this ViewModelBase viewModel)
        {
            Splat.LogHost.Default.Write(
                "CreatePageFromViewModel: Creating instance of " +
                viewModel.GetType().Name.Replace("ViewModel", "View"), Splat.LogLevel.Debug);
            // Same convention as CreatePageFromViewModel but with the "View" suffix; the view
            // model is both passed to the constructor and set as BindingContext.
            var type = Type.GetType("iTimeKeep." + viewModel.GetType().Name.Replace("ViewModel", "View"));
            var instance = Activator.CreateInstance(type, viewModel) as ContentViewBase;
            instance.BindingContext = viewModel;

            return instance;
        }

        /// <summary>
        /// Guards are checked top to bottom. A progress option wins even for a non-scrollable
        /// select view model, and the frameless check applies only to the rest; DialogView is the
        /// fallback.
        /// </summary>
        public static ContentViewBase CreateViewFromViewModel(this DialogViewModel dialogViewModel)
        {
            switch (true)
            {
                case true when dialogViewModel.DialogViewOption is ProgressDialogViewOption:
                    return new DialogProgressView(dialogViewModel);
                case true when dialogViewModel is DialogSelectOptionsNonScrollableViewModel:
                    return new DialogSelectOptionsNonScrollableView(dialogViewModel);
                case true when !dialogViewModel.DialogViewOption.HasFrame:
                    return new DialogViewWoFrame(dialogViewModel);
                default:
                    return new DialogView(dialogViewModel);
            }
        }

        /// <summary>
        /// Builds the home shell with the menu as Master and MyTimePage wrapped in a NavigationPage
        /// as Detail, the layout that GetTopPage and GetFormsNavigation expect.
        /// </summary>
        private static Page GetMyTimeViewModel(MyTimeViewModel myTimeViewModel)
        {
            MasterDetailPage masterPage = NavHelper.CreateMasterDetailPage();
            var menu = new MenuPage();
            menu.IconImageSource = "menu.png";
            var detailPage = new NavigationPage(new MyTimePage(myTimeViewModel));
            masterPage.Master = menu;
            masterPage.Detail = detailPage;

            // On phones, each opening or closing of the menu sets DisplayScroll on it; the handler
            // is attached once per shell created.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                masterPage.IsPresentedChanged += (sender, e) =>
                {
                    menu.DisplayScroll = true;
                };
            }

            return masterPage;
        }
    }

    public static class NavHelper
    {
        /// <summary>
        /// Tablets get HomePageTablet; every other idiom gets HomePage.
        /// </summary>
        public static MasterDetailPage CreateMasterDetailPage()
        {
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                return new HomePageTablet();
            }

            return new HomePage();
        }

        /// <summary>
        /// Returns null when the main page is not a MasterDetailPage.
        /// </summary>
        public static MasterDetailPage GetHomePage()
        {
            return Xamarin.Forms.Application.Current.MainPage as MasterDetailPage;
        }

        public static Type GetTopPageType()
        {
            return GetTopPage().GetType();
        }

        /// <summary>
        /// For a master-detail main page the Detail is cast to NavigationPage, which throws if it
        /// is anything else; a main page of any other kind is returned as it is.
        /// </summary>
        public static Page GetTopPage()
        {
            var mainPage = Xamarin.Forms.Application.Current.MainPage;
            switch (mainPage)
            {
                case Xamarin.Forms.MasterDetailPage masterDetailPage:
                    return ((NavigationPage) masterDetailPage.Detail).CurrentPage;
                case Xamarin.Forms.NavigationPage navigationPage:
                    return navigationPage.CurrentPage;
                default:
                    return mainPage;
            }
        }

        /// <summary>
        /// A main page that is neither a MasterDetailPage nor a NavigationPage makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public static INavigation GetFormsNavigation()
        {
            var mainPage = Xamarin.Forms.Application.Current.MainPage;
            if (mainPage is Xamarin.Forms.MasterDetailPage)
                return ((MasterDetailPage) mainPage).Detail.Navigation;
            return ((NavigationPage) mainPage).Navigation;
        }
    }



    /// <summary>
    /// Marker attribute with no members; none of the methods here read it.
    /// </summary>
    public class AllowOffline : Attribute
    {
        public AllowOffline()
        {
        }
    }

    public static class CommandHelpers
    {
        /// <summary>
        /// The wrapper ignores its own parameter and calls Execute(null) on the wrapped command; it
        /// is always executable because no canExecute is supplied.
        /// </summary>
        public static ICommand CreateLoggerCommandFrom(ICommand command)
        {
            var loggerCommand = new Command((obj) =>
            {
                command.Execute(null);
            });
            return loggerCommand;
        }
    }

    public static class ListExtensions
    {
        /// <summary>
        /// Compares exact runtime types, so subclasses of type do not match; First throws
        /// InvalidOperationException when nothing matches.
        /// </summary>
        public static T FirstOfType<T>(this IEnumerable<T> collection, Type type)
        {
            return collection.First(x => x.GetType() == type);
        }
    }

    public static class PageExtensions
    {
        public static bool IsModal(this Page page)
        {
            // True when the page's type carries the ModalPage attribute.
            var hasModalAttribute = page.GetType().GetTypeInfo().CustomAttributes
                .Any(a => a.AttributeType == typeof(ModalPage));

            return hasModalAttribute;
        }

        /// <summary>
        /// NoTabletModal overrides everything else. Otherwise the result is true only on an iOS
        /// tablet whose page type has TabletModal or ModalPage, so Android tablets always get
        /// false.
        /// </summary>
        public static bool IsTabletModal(this Page page)
        {
            var hasNoTabletModalAttribute = page.GetType().GetTypeInfo().CustomAttributes
                .Any(a => a.AttributeType == typeof(NoTabletModal));

            if (hasNoTabletModalAttribute)
            {
                return false;
            }

            var isTablet = Device.Idiom == TargetIdiom.Tablet && Device.RuntimePlatform == "iOS";

            var hasTabletModalAttribute = page.GetType().GetTypeInfo().CustomAttributes
                .Any(a => a.AttributeType == typeof(TabletModal));

            return hasTabletModalAttribute && isTablet || page.IsModal() && isTablet;
        }

        /// <summary>
        /// Appends the item at the end of ToolbarItems; automationId defaults to an empty string.
        /// </summary>
        public static void AddToolBar(this Page page, string text, ICommand command, string automationId = "")
        {
            IList<ToolbarItem> toolbarItems = page.ToolbarItems;
            var myAction = new ToolbarItem
            {
                Command = command,
                Text = text,
                AutomationId = automationId,
            };

            toolbarItems.Add(myAction);
        }

        /// <summary>
        /// Matches by reference to the same command instance and removes only the first matching
        /// item; when nothing matches, the toolbar is unchanged.
        /// </summary>
        public static void RemoveToolbar(this Page page, ICommand command)
        {
            var toRemove =
                page.ToolbarItems.FirstOrDefault(t => t.Command == command);
            if (toRemove != null)
                page.ToolbarItems.Remove(toRemove);
        }
    }

    public static class ViewExtensions
    {
        /// <summary>
        /// The animation feeds a progress x from 0 to 1, and each RGBA channel is interpolated
        /// linearly. For example, source R 0.2, target R 1.0 and x 0.5 give R 0.6. The setter
        /// receives every intermediate color, so the caller chooses which property changes. Frames
        /// come every 16 ms over length ms.
        /// </summary>
        public static void ShiftColorTo(this VisualElement view, Color sourceColor, Color targetColor,
            Action<Color> setter, uint length = 250u, Easing easing = null)
        {
            view.Animate("ShiftColorTo",
                x =>
                {
                    var r = sourceColor.R + x * (targetColor.R - sourceColor.R);
                    var g = sourceColor.G + x * (targetColor.G - sourceColor.G);
                    var b = sourceColor.B + x * (targetColor.B - sourceColor.B);
                    var a = sourceColor.A + x * (targetColor.A - sourceColor.A);
                    setter(Color.FromRgba(r, g, b, a));
                }, 16, length, easing);
        }

        public static void AnimateChangeHeight(this VisualElement view, double fromHeight, double toHeight,
            uint length = 250u,
            Easing easing = null)
        {
            // Drives HeightRequest from fromHeight to toHeight in frames 16 ms apart.
            view.Animate("AnimateChangeHeight", x => { view.HeightRequest = x; }, fromHeight, toHeight, 16, length,
                easing);
        }
        
        public static void AnimateChangeWidth(this VisualElement view, double fromWidth, double toWidth,
            uint length = 250u,
            Easing easing = null)
        {
            // Same pattern as AnimateChangeHeight, driving WidthRequest instead.
            view.Animate("AnimateChangeHeight", x => { view.WidthRequest = x; }, fromWidth, toWidth, 16, length,
                easing);
        }

        public static void TranslateY(this Layout<View> view, double from, double to,
            uint length = 250u,
            Easing easing = null)
        {
            // Sets TranslationY, so the layout position stays put and only the rendered offset
            // moves.
            view.Animate("TranslateY", x => { view.TranslationY = x; }, from, to, 16, length,
                easing);
        }

        public static Task AnimateVisible(this VisualElement view, bool isVisible, uint length = 250u)
        {
            // Fades Opacity to 1 or 0 and leaves IsVisible untouched, so a faded-out view still
            // takes up layout space.
            return view.FadeTo(isVisible ? 1 : 0, length);
        }

        #region OfflineView

        /// <summary>
        /// Grids and StackLayouts get the banner at the top, and a ScrollView is unwrapped to its
        /// Content and retried. Any other view type is left unchanged.
        /// </summary>
        public static void SetOffLineView(this View content, View offLineContentView)
        {
            switch (content)
            {
                case Grid grid:
                    GridOffLineView(grid, offLineContentView);
                    break;
                case StackLayout layout:
                    StackLayoutOffLineView(layout, offLineContentView);
                    break;
                case ScrollView scrollView:
                    SetOffLineView(scrollView.Content, offLineContentView);
                    break;
            }
        }

        /// <summary>
        /// Repeated calls do nothing once the banner is already a child.
        /// </summary>
        private static void GridOffLineView(this Grid content,
            View offLineContentView)
        {
            if (content.Children.Contains(offLineContentView))
            {
                return;
            }

            // Adds an auto-height row 0 and spans the banner across every column so it runs full
            // width.
            content.RowDefinitions.Insert(0, new RowDefinition { Height = GridLength.Auto });
            Grid.SetRow((View) offLineContentView, 0);

            if (content.ColumnDefinitions.Count > 0)
            {
                Grid.SetColumnSpan((View) offLineContentView, content.ColumnDefinitions.Count);
            }

            // Moves each existing child one row down before the banner is added, so only the
            // banner keeps row 0; a child in row 2 moves to row 3.
            for (var i = 0; i < content.Children.Count; i++)
            {
                var childView = content.Children[i];
                var row = Grid.GetRow((View) childView) + 1;
                Grid.SetRow((View) childView, row);
            }

            content.Children.Add(offLineContentView);
        }

        private static void StackLayoutOffLineView(this StackLayout content,
            View offLineContentView)
        {
            if (content.Children.Contains(offLineContentView))
            {
                return;
            }

            // Inserting at index 0 puts the banner above the other children, and ForceLayout makes
            // the stack re-measure right away.
            content.Children.Insert(0, offLineContentView);
            content.ForceLayout();
        }

        #endregion
    }

    public static class Helper
    {
        public static void Log(string message, params object[] args)
        {
        }

        /// <summary>
        /// Width buckets: a width above 320 and up to 375 scales index by 1.18 (18 becomes 21). A
        /// width of 414 or more scales it by 1.36 (18 becomes 24). Widths up to 320, or between 375
        /// and 414, keep the index. Convert.ToInt32 rounds to the nearest integer. On Android the
        /// text is returned unchanged whatever the index.
        /// </summary>
        public static string TailTruncationForiOS(string text, int index = 18, bool shouldIncreaseByDevice = true)
        {
            if (Factory.Resolve<IDeviceService>().Width > 320 && !(Factory.Resolve<IDeviceService>().Width > 375) &&
                shouldIncreaseByDevice)
            {
                index = Convert.ToInt32(index * 1.18);
            }
            else if (Factory.Resolve<IDeviceService>().Width >= 414 && shouldIncreaseByDevice)
            {
                index = Convert.ToInt32(index * 1.36);
            }

            if (Device.RuntimePlatform == Device.Android)
            {
                return text;
            }

            if (text == null || text.Length <= index)
            {
                return text;
            }

            // Keeps the first index characters and appends an ellipsis, so a 30-character text
            // with index 21 comes out as 24 characters.
            return text.Remove(index).Insert(index, "...");
        }

        /// <summary>
        /// Checks in order: the main page itself, a NavigationPage's current page, the top of a
        /// master-detail page's Detail navigation stack, and finally the top of the main page's
        /// modal stack.
        /// </summary>
        public static bool IsMainPageOfType<T>()
        {
            var mainPage = Application.Current.MainPage;

            switch (true)
            {
                case true when mainPage is T:
                    return true;
                case true when mainPage is NavigationPage && ((NavigationPage) mainPage).CurrentPage is T:
                    return true;
                case true when mainPage is MasterDetailPage &&
                               ((MasterDetailPage) mainPage).Detail.Navigation.NavigationStack.LastOrDefault() is T:
                    return true;
                default:
                    return mainPage?.Navigation != null &&
                           mainPage.Navigation.ModalStack.LastOrDefault() is T;
            }
        }
    }

    /// <summary>
    /// Marker read by IsModal and, through it, by IsTabletModal.
    /// </summary>
    public class ModalPage : Attribute
    {
        public ModalPage()
        {
        }
    }

    /// <summary>
    /// Marker read by IsTabletModal; it makes a page modal on iOS tablets only.
    /// </summary>
    public class TabletModal : Attribute
    {
        public TabletModal()
        {
        }
    }

    /// <summary>
    /// Marker read by IsTabletModal; it overrides ModalPage and TabletModal so the page is never
    /// treated as a tablet modal.
    /// </summary>
    public class NoTabletModal : Attribute
    {
        public NoTabletModal()
        {
        }
    }
}
