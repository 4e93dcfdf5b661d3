/*
 * Loads the page's XAML at runtime, stores each named element in its field and builds the data
 * templates for the timer list cells. The templates bind cell commands through the element stored
 * in timersPage. Each binding reads that field when a cell is created, so __InitComponentRuntime
 * has to run before any template makes a cell. Item data reaches a cell through its own binding
 * context. Commands and shared state come from the page's view model instead.
 */
using System.CodeDom.Compiler;

using Xamarin.Forms.Xaml;
using Xamarin.Forms;

using Sharpnado.HorizontalListView.RenderedViews;

using static iTimeKeep.Helper;
using iTimeKeep.Client.Services;

using iTK_UniversalCore.ViewModels;

using iTimeKeep.Client;
using iTimeKeep.Core;

namespace iTimeKeep
{
    public partial class TimersPage : ContentPageBase<TimersViewModel>
    {
        private void __InitComponentRuntime()
        {
            // LoadFromXaml must come first, because the FindByName lookups below can only find
            // elements once the XAML tree and its name scope exist.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(TimersPage));
            timersPage = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::iTimeKeep.ContentPageBase<global::iTK_UniversalCore.ViewModels.TimersViewModel>> (this, "timersPage");
            GridMain = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid> (this, "GridMain");
            HeaderBackground = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::iTimeKeep.BackgroundRounded> (this, "HeaderBackground");
            GridHeaderSimplified = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid> (this, "GridHeaderSimplified");
            GridHeader = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid> (this, "GridHeader");
            ButtonStart = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::iTimeKeep.MaterialButton> (this, "ButtonStart");
            ButtonPause = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::iTimeKeep.MaterialButton> (this, "ButtonPause");
            TimerClock = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::iTimeKeep.TimerClock> (this, "TimerClock");
            ButtonStop = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::iTimeKeep.MaterialButton> (this, "ButtonStop");
            WorkDescriptionStack = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid> (this, "WorkDescriptionStack");
            ButtonWorkDescription = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button> (this, "ButtonWorkDescription");
            LabelWorkDescription = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> (this, "LabelWorkDescription");
            EntryWorkDescription = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::iTimeKeep.PlaceholderEditor> (this, "EntryWorkDescription");
            LayoutButtonsWorkDescription = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid> (this, "LayoutButtonsWorkDescription");
            EntrySearch = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::iTimeKeep.CustomEntryField> (this, "EntrySearch");
            TimerList = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Sharpnado.HorizontalListView.RenderedViews.HorizontalListView> (this, "TimerList");
            gridMultiSelectActions = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid> (this, "gridMultiSelectActions");
            messageBottomControl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::iTimeKeep.MessageBottomControl> (this, "messageBottomControl");
        }

        /// <summary>
        /// The template factory runs once per cell the list creates, so each cell gets its own set
        /// of bindings.
        /// </summary>
        private DataTemplate CreateTimerCellTemplate()
        {
            return new DataTemplate(() =>
            {
                var cell = new TimerCell();
                // Binding "." makes the cell's context the list item itself, while the bindings
                // below reach past it to the page.
                cell.SetBinding(BindableObject.BindingContextProperty, new Binding("."));
                // The path starts at timersPage's BindingContext, so selecting any cell runs the
                // same view model command rather than one on the item.
                cell.SetBinding(TimerCell.SelectedCommandProperty, new Binding("BindingContext.TimerSelectedCommand", source: timersPage));
                // A long press goes to the view model's edit command, kept separate from the plain
                // selection command above.
                cell.SetBinding(TimerCell.LongPressCommandProperty, new Binding("BindingContext.EditTimerCommand", source: timersPage));
                // Every cell binds to the same view model drag-and-drop state, so one change there
                // reaches all cells at once.
                cell.SetBinding(TimerCell.DragAndDropStateProperty, new Binding("BindingContext.DragAndDropState", source: timersPage));
                return cell;
            });
        }

        private DataTemplate CreateAddEmptyCellTemplate()
        {
            return new DataTemplate(() =>
            {
                // This cell takes no item binding; its only link is the quick-timer command on the
                // page's view model.
                var cell = new AddEmptyCell();
                cell.SetBinding(AddEmptyCell.SelectedCommandProperty, new Binding("BindingContext.QuickTimerCommand", source: timersPage));
                return cell;
            });
        }
    }
}
