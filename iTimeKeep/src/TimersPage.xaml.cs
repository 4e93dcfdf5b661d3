/*
 * Drives the timers page's animations from the view model's property changes and from the shared
 * timescore helper: a collapsible timer header, a sliding multi-select action bar, an inline work
 * description editor and an options menu. OnAppearing subscribes to both sources and
 * OnDisappearing removes the same handlers, so they only react while the page is shown. The
 * header's state is held by the view itself: GridHeaderSimplified.IsVisible and the number of row
 * definitions in GridHeader mark it as collapsed or expanded. Selecting a timer expands the header
 * and clearing the selection collapses it, and swipes do the same unless the work description is
 * being edited.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;
using iTimeKeep.Client.ViewModels.Extensions;
using iTK_UniversalCore;
using iTK_UniversalCore.ViewModels;
using Sharpnado.HorizontalListView.RenderedViews;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimersPage : ContentPageBase<TimersViewModel>
    {
        /// <summary>
        /// Resolved in InitView, which both constructors call; only the options dialog uses it.
        /// </summary>
        private ICrossDialog _crossDialog;
        
        /// <summary>
        /// These labels are both shown in the options dialog and matched in ShowTimerOptionDialog's
        /// switch, so renaming one changes the text and the matching together.
        /// </summary>
        private const string SortBy = "Sort by";
        private const string ManualSort = "Manual sort";
        private const string EndTimers = "End Timers";
        private const string Duplicate = "Duplicate";
        private const string ResetTimers = "Reset Timers";
        private const string DeleteTimers = "Delete Timers";

        /// <summary>
        /// Each constructor must run InitView after InitializeComponent, because InitView works on
        /// TimerList, which the XAML creates.
        /// </summary>
        public TimersPage(TimersViewModel vm) : base(vm)
        {
            InitializeComponent();
            InitView();
        }

        public TimersPage()
        {
            InitializeComponent();
            InitView();
        }

        private void InitView()
        {
            _crossDialog = Factory.Resolve<ICrossDialog>();
            AnimateCollection();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Detached again in OnDisappearing, so repeated appearances do not stack handlers.
            ViewModel.PropertyChanged += ViewModelOnPropertyChanged;
            // Brings the header in line with the current selection: a null TimerSelected collapses
            // it, otherwise it expands.
            await ChangeTimerSelected();
            
            ApplicationModel.Model.TheTimescoreRefreshHelper.PropertyChanged += TheTimescoreRefreshHelperOnPropertyChanged;
            if (ViewModel.TimeScoreEnabled)
            {
                messageBottomControl.HeaderText = "Today's time score: " + ApplicationModel.Model.TheTimescoreRefreshHelper.Timescore.Default("-");
            }
            // Drag and drop starts off on every appearance and is turned back on only through a
            // DragAndDropState change.
            TimerList.EnableDragAndDrop = false;
        }

        private void AnimateCollection()
        {
            // Each cell starts hidden and shifted 25 units left before its reveal, so that the
            // reveal can fade it in and slide it back to 0.
            TimerList.PreRevealAnimationAsync = async (viewCell) =>
            {
                viewCell.View.Opacity = 0;
                viewCell.View.TranslationX = -25;
            };

            TimerList.RevealAnimationAsync = async (viewCell) =>
            {
                // After a 250 ms delay the fade starts, and the slide is chained after it; each
                // lasts 250 ms.
                await Task.Delay(250)
                    .ContinueWith(async _ =>
                        {
                            return viewCell.View.FadeTo(1, 250);
                        })
                    .ContinueWith(async _ =>
                        {
                            return viewCell.View.TranslateTo(0, 0, 250);
                        });
            };
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            if (messageBottomControl.IsDisplayed)
            {
                messageBottomControl.IsDisplayed = false;
            }
            ViewModel.PropertyChanged -= ViewModelOnPropertyChanged;
            ApplicationModel.Model.TheTimescoreRefreshHelper.PropertyChanged -= TheTimescoreRefreshHelperOnPropertyChanged;
        }

        private void TheTimescoreRefreshHelperOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Timescore changes touch the header, and only while the time score is enabled.
            if (e.PropertyName == "Timescore")
            {
                if (ViewModel.TimeScoreEnabled)
                {
                    messageBottomControl.HeaderText = "Today's time score: " + ApplicationModel.Model.TheTimescoreRefreshHelper.Timescore.Default("-");
                }
            }
        }

        private async void ViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names that are not listed here are ignored.
            switch (e.PropertyName)
            {
                case nameof(ViewModel.EditWorkDescriptionEnabled):
                    await AnimationHeaderForWorkDescription(ViewModel.EditWorkDescriptionEnabled);
                    break;
                case nameof(ViewModel.SearchBoxVisibility):
                    EntrySearch.Focus();
                    break;
                case nameof(ViewModel.TimerSelected):
                    await ChangeTimerSelected();
                    break;
                case nameof(ViewModel.MenuOpened):
                    await ChangeMenuOptions();
                    break;
                case nameof(ViewModel.DragAndDropState):
                    EntrySearch.Unfocus();
                    ActivateDragAndDrop();
                    break;
                // All four multi-select modes take the same path: focus leaves the search box,
                // then the action bar slides in or out according to EnabledBottomMenu.
                case nameof(ViewModel.DuplicateState):
                case nameof(ViewModel.EndTimersState):
                case nameof(ViewModel.ResetTimersState):
                case nameof(ViewModel.DeleteState):
                    EntrySearch.Unfocus();
                    await AnimationOfBottomMenu();
                    break;
                case nameof(ViewModel.CurrentNotification):
                    CurrentNotificationChangeBadge();
                    break;
            }
        }

        private void CurrentNotificationChangeBadge()
        {
            // The badge is 1 when the current notification has a non-empty label and 0 when the
            // label is null or empty.
            if (!string.IsNullOrEmpty(ViewModel.CurrentNotification.Label))
            {
                messageBottomControl.Badge = 1;
                return;
            }
            messageBottomControl.Badge = 0;
        }

        private async void ActivateDragAndDrop()
        {
            // The bar animation is awaited before drag and drop is switched to match
            // DragAndDropState.
            await AnimationOfBottomMenu();
            TimerList.EnableDragAndDrop = ViewModel.DragAndDropState;
        }

        private Task AnimationOfBottomMenu()
        {
            // The bar is hidden by moving the action grid 100 units down and shown by moving it
            // back to 0.
            if (!ViewModel.EnabledBottomMenu)
            {
                return gridMultiSelectActions.TranslateTo(0, 100, 250);
            }
            return ShowBottomMenu();
        }

        private Task ShowBottomMenu()
        {
            // Clears the search, collapses the header and returns the list to index 0 before the
            // bar moves in. The returned task is already complete, so callers do not wait for the
            // slide.
            RestablishHeader(null, null);
            gridMultiSelectActions.TranslateTo(0, 0, 250);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Has an event-handler signature; ShowBottomMenu calls it directly with null arguments.
        /// </summary>
        private async void RestablishHeader(object sender, EventArgs eventArgs)
        {
            EntrySearch.Text = string.Empty;
            await CollapseHeader();
            TimerList.CurrentIndex = 0;
        }

        private async Task CollapseHeader()
        {
            // GridHeaderSimplified being visible marks the header as collapsed, so a second call
            // does nothing.
            if (!GridHeaderSimplified.IsVisible)
            {
                await CollapseGridHeader();
                GridHeaderSimplified.IsVisible = true;
                await GridHeaderSimplified.FadeTo(1, 100);
            }
        }

        private async Task ExpandHeader()
        {
            if (GridHeaderSimplified.IsVisible)
            {
                // The flag is cleared before the fade, so a call made while the animation runs is
                // skipped.
                GridHeaderSimplified.IsVisible = false;
                await GridHeaderSimplified.FadeTo(0, 100);
                await ExpandGridHeader();
            }
        }

        private async Task CollapseGridHeader()
        {
            // Row 1 holds the expanded content, so more than one row means expanded. HeightRequest
            // runs from the current Height to 125 and opacity from 1 to 0, over 250 ms with 16 ms
            // frames.
            if (GridHeader.RowDefinitions.Count > 1)
            {
                GridHeader.RowDefinitions.RemoveAt(1);
                var animation = new Animation();
                animation.Add(0, 1, new Animation(v => GridHeader.HeightRequest = v, GridHeader.Height, 125));
                animation.Add(0, 1, new Animation(v => GridHeader.Opacity = v, 1, 0));
                animation.Commit(GridHeader, "collapse", 16, 250);
            }
        }

        private async Task ExpandGridHeader()
        {
            if (GridHeader.RowDefinitions.Count < 2)
            {
                // Restores row 1 at a height of 365. For example, a header 125 high grows to 365
                // while its opacity goes from 0 to 1.
                GridHeader.RowDefinitions.Insert(1, new RowDefinition() { Height = 365 });
                var animation = new Animation();
                animation.Add(0, 1, new Animation(v => GridHeader.HeightRequest = v, GridHeader.Height, 365));
                animation.Add(0, 1, new Animation(v => GridHeader.Opacity = v, 0, 1));
                animation.Commit(GridHeader, "expand", 16, 250);
            }
        }

        private async Task AnimationHeaderForWorkDescription(bool viewModelEditWorkDescriptionEnabled)
        {
            if (viewModelEditWorkDescriptionEnabled)
            {
                await AnimateWorkDescriptionEnabled();
            }
            else
            {
                await AnimateWorkDescriptionDisabled();
            }
        }

        private Task ChangeTimerSelected()
        {
            return ChangeGridHeaderSizeAnimation(ViewModel.TimerSelected == null);
        }

        private Task ChangeGridHeaderSizeAnimation(bool collapse)
        {
            return collapse ? CollapseHeader() : ExpandHeader();
        }

        private Task ChangeMenuOptions()
        {
            return ShowTimerOptionDialog();
        }

        /// <summary>
        /// With DraftValidation true, End Timers is left out and five options are offered instead
        /// of six. A new list is built on each read, so the dialog always reflects the current
        /// flag.
        /// </summary>
        private List<string> ElipsisOptions =>
            ViewModel.DraftValidation
                ? new List<string>
                {
                    SortBy, ManualSort, Duplicate, ResetTimers, DeleteTimers
                }
                : new List<string>
                {
                    SortBy, ManualSort, EndTimers, Duplicate, ResetTimers, DeleteTimers
                };

        private async Task ShowTimerOptionDialog()
        {
            // Returns when MenuOpened is false, so the property change that closes the menu does
            // not open the dialog again.
            if (!ViewModel.MenuOpened)
            {
                return;
            }

            var option = await _crossDialog.ShowSelectOptionsNonScrollableDialog("Select an option",
                "Cancel", null, null, ElipsisOptions.ToArray());
            // Cancel, or any result that matches no label, falls through to CloseMenuCommand.
            switch (option)
            {
                case SortBy:
                    await ViewModel.OpenSortByCommand.ExecuteAsync(null);
                    break;
                case ManualSort:
                    await ViewModel.OpenManualSortCommand.ExecuteAsync(null);
                    break;
                case EndTimers:
                    await ViewModel.OpenEndTimersCommand.ExecuteAsync(null);
                    break;
                case Duplicate:
                    await ViewModel.OpenDuplicateCommand.ExecuteAsync(null);
                    break;
                case ResetTimers:
                    await ViewModel.OpenResetTimersCommand.ExecuteAsync(null);
                    break;
                case DeleteTimers:
                    await ViewModel.OpenDeleteCommand.ExecuteAsync(null);
                    break;
                default:
                    await ViewModel.CloseMenuCommand.ExecuteAsync(null);
                    break;
            }
        }

        private async Task AnimateWorkDescriptionEnabled()
        {
            // Order: the stack is hidden and the label fades out, then the buttons and stack are
            // shown, the entry grows from scale 0 to 1 and takes focus.
            WorkDescriptionStack.IsVisible = false;
            await LabelWorkDescription.FadeTo(0, 250);
            LayoutButtonsWorkDescription.IsVisible = true;
            WorkDescriptionStack.IsVisible = true;
            EntryWorkDescription.Scale = 0d;
            EntryWorkDescription.IsVisible = true;
            await EntryWorkDescription.ScaleTo(1, 250);
            EntryWorkDescription.Focus();
            // The button fade is only posted to the main thread. This await ends once it is
            // posted, not when the fade finishes.
            await Task.Run(
                () =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        LayoutButtonsWorkDescription.FadeTo(1, 250);
                    });
                });
        }

        private async Task AnimateWorkDescriptionDisabled()
        {
            // Reverses the enable sequence: focus leaves the entry, the buttons fade out and are
            // hidden, the entry shrinks, the label fades back in, and the entry is hidden.
            EntryWorkDescription.Unfocus();
            await LayoutButtonsWorkDescription.FadeTo(0, 250);
            LayoutButtonsWorkDescription.IsVisible = false;
            await EntryWorkDescription.ScaleTo(0, 250);
            await LabelWorkDescription.FadeTo(1, 250);
            EntryWorkDescription.IsVisible = false;
            
            // Makes the header and main grid lay out again now that the entry and buttons are
            // hidden.
            GridHeader.ForceLayout();
            GridMain.ForceLayout();

            // The command runs only if the flag is still true after the animations. When the
            // handler calls this method because the flag turned false, the flag is not toggled a
            // second time.
            if (ViewModel.EditWorkDescriptionEnabled)
            {
                await ViewModel.EnableDisableEditWorkDescriptionCommand.ExecuteAsync(null);
            }
        }

        /// <summary>
        /// Staggers the fade-ins of the start button, clock, stop and pause buttons and work
        /// description. Each step begins after a 100 ms delay and each fade lasts 250 ms.
        /// </summary>
        private async void AnimateHeader()
        {
            await Task.Delay(100)
                .ContinueWith(t =>
                {
                    return ButtonStart.FadeTo(1, 250);
                });
            await Task.Delay(100)
                .ContinueWith(t =>
                    {
                        TimerClock.FadeTo(1, 250);
                    });
            await Task.Delay(100)
                .ContinueWith(t =>
                    {
                        ButtonStop.FadeTo(1, 250);
                        ButtonPause.FadeTo(1, 250);
                    });
            await Task.Delay(100)
                .ContinueWith(t =>
                    {
                        WorkDescriptionStack.FadeTo(1, 250);
                    });
        }

        private async void OnSwipedDown(object sender, SwipedEventArgs e)
        {
            // Expands only when a timer is selected and no edit is in progress, which matches the
            // rule in ChangeTimerSelected.
            if (!ViewModel.EditWorkDescriptionEnabled && ViewModel.TimerSelected != null)
            {
                await ExpandHeader();
            }
        }

        private async void OnSwipedUp(object sender, SwipedEventArgs e)
        {
            // Collapses even with no selection, but never while the work description is being
            // edited.
            if (!ViewModel.EditWorkDescriptionEnabled)
            {
                await CollapseHeader();
            }
        }

        private async void EntrySearch_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Hands the entry's current text and 400 to DelayProcessing; its callback writes the
            // text to SearchBoxText.
            await ((CustomEntryField)sender).Text.DelayProcessing((x) => { ViewModel.SearchBoxText = x; }, 400);
        }
    }

    /// <summary>
    /// Template of the timer row (TimersPage.xaml): the "start new timer" tile for the AddEmptyTimer
    /// item the view model keeps last, a timer cell for every other timer.
    /// </summary>
    public class TimerTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TimerTemplate { get; set; }

        public DataTemplate AddEmptyTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Only the runtime type is checked, so any other item, null included, gets
            // TimerTemplate.
            return item is AddEmptyTimer ? AddEmptyTemplate : TimerTemplate;
        }
    }
}
