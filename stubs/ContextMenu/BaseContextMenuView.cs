// Stand-in for the ContextMenu package (side context menu views for Xamarin.Forms; not served by NuGet here), written from the app's calls.
using System;
using Xamarin.Forms;

namespace ContextMenu
{
    /// <summary>
    /// Shows View and, while the menu is open, a context view made from ContextTemplate (once, on
    /// the first opening; it shares the menu's BindingContext). With IsAutoCloseEnabled, opening a
    /// menu closes the one open before it, and a tap on the context closes it. Subclasses decide
    /// how the two are arranged and what opens the menu.
    /// </summary>
    public abstract class BaseContextMenuView : ContentView
    {
        public static readonly BindableProperty ViewProperty = BindableProperty.Create(
            nameof(View), typeof(View), typeof(BaseContextMenuView), null,
            propertyChanged: (b, o, n) => ((BaseContextMenuView)b).Arrange());

        public static readonly BindableProperty ContextTemplateProperty = BindableProperty.Create(
            nameof(ContextTemplate), typeof(DataTemplate), typeof(BaseContextMenuView), null,
            propertyChanged: (b, o, n) => ((BaseContextMenuView)b).OnContextTemplateChanged());

        public static readonly BindableProperty IsAutoCloseEnabledProperty = BindableProperty.Create(
            nameof(IsAutoCloseEnabled), typeof(bool), typeof(BaseContextMenuView), false);

        private static WeakReference<BaseContextMenuView> lastOpened = new WeakReference<BaseContextMenuView>(null);

        public View View
        {
            get => (View)GetValue(ViewProperty);
            set => SetValue(ViewProperty, value);
        }

        public DataTemplate ContextTemplate
        {
            get => (DataTemplate)GetValue(ContextTemplateProperty);
            set => SetValue(ContextTemplateProperty, value);
        }

        public bool IsAutoCloseEnabled
        {
            get => (bool)GetValue(IsAutoCloseEnabledProperty);
            set => SetValue(IsAutoCloseEnabledProperty, value);
        }

        /// <summary>The view made from ContextTemplate; null until the menu first opens.</summary>
        protected View Context { get; private set; }

        protected bool IsOpen { get; private set; }

        protected void Open()
        {
            if (IsOpen || ContextTemplate == null)
            {
                return;
            }
            if (IsAutoCloseEnabled && lastOpened.TryGetTarget(out var other) && other != this)
            {
                other.Close();
            }
            if (Context == null)
            {
                Context = (View)ContextTemplate.CreateContent();
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) =>
                {
                    if (IsAutoCloseEnabled) Close();
                };
                Context.GestureRecognizers.Add(tap);
            }
            IsOpen = true;
            lastOpened.SetTarget(this);
            Arrange();
        }

        protected void Close()
        {
            if (!IsOpen)
            {
                return;
            }
            IsOpen = false;
            Arrange();
        }

        /// <summary>Puts View, and Context while open, into the menu's content.</summary>
        protected abstract void Arrange();

        private void OnContextTemplateChanged()
        {
            Context = null;
            IsOpen = false;
            Arrange();
        }
    }
}
