/*
 * Keeps a page's toolbar item in step with bindable text, command, visibility and automation id.
 * The item is removed and, when visible, added again each time the page appears and whenever the
 * text, visibility or automation id changes.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace iTimeKeep
{
    public class ToolbarBehavior : BehaviorBase<Page>
    {
        /// <summary>
        /// Has no change callback, so changing only the command does not rebuild the item; the new
        /// command is used at the next rebuild.
        /// </summary>
        public static readonly BindableProperty ToolbarCommandProperty = BindableProperty.Create("ToolbarCommand", typeof(ICommand), typeof(ToolbarBehavior));
        /// <summary>
        /// Defaults to true, so an item is shown unless bound or set to false.
        /// </summary>
        public static readonly BindableProperty ToolbarVisibilityProperty = BindableProperty.Create("ToolbarVisibility", typeof(bool), typeof(ToolbarBehavior), true, propertyChanged: (b, o, n) => (b as ToolbarBehavior).ChangeToolbarItems());
        public static readonly BindableProperty ToolbarTextProperty = BindableProperty.Create("ToolbarText", typeof(string), typeof(ToolbarBehavior), null, propertyChanged: (b, o, n) => (b as ToolbarBehavior).ChangeToolbarItems());
        public static readonly BindableProperty ToolBarAutomationIdProperty = BindableProperty.Create("ToolBarAutomationId", typeof(string), typeof(ToolbarBehavior), null, propertyChanged: (b, o, n) => (b as ToolbarBehavior).ChangeToolbarItems());

        private Page _pageBindable;

        public Page PageBindable => _pageBindable;

        public ICommand ToolbarCommand
        {
            get => (ICommand) GetValue(ToolbarCommandProperty);
            set => SetValue(ToolbarCommandProperty, value);
        }

        public bool ToolbarVisibility
        {
            get => (bool) GetValue(ToolbarVisibilityProperty);
            set => SetValue(ToolbarVisibilityProperty, value);
        }

        public string ToolbarText
        {
            get => (string) GetValue(ToolbarTextProperty);
            set => SetValue(ToolbarTextProperty, value);
        }

        public string ToolBarAutomationId
        {
            get => (string)GetValue(ToolBarAutomationIdProperty);
            set => SetValue(ToolBarAutomationIdProperty, value);
        }

        protected override void OnAttachedTo(Page bindable)
        {
            base.OnAttachedTo(bindable);

            _pageBindable = bindable;
            bindable.Appearing += BindableOnAppearing;
        }

        protected override void OnDetachingFrom(Page bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.Appearing -= BindableOnAppearing;
        }

        protected void BindableOnAppearing(object sender, EventArgs e)
        {
            ChangeToolbarItems();
        }

        void ChangeToolbarItems()
        {
            // Property changes before attach find no page and are ignored; the page's Appearing
            // event rebuilds the item later.
            if (PageBindable != null)
            {
                // Removal runs on every call, so a false ToolbarVisibility leaves the page without
                // this item.
                PageBindable.RemoveToolbar(ToolbarCommand);
                if (ToolbarVisibility)
                {
                    // Null text or automation id, the defaults, are passed on unchanged.
                    PageBindable.AddToolBar(ToolbarText, ToolbarCommand, ToolBarAutomationId);
                }
            }
        }
    }
}
