using Xamarin.Forms;

namespace iTimeKeep
{
    /// <summary>
    /// Shows the view that ViewItemTemplate makes for the current binding context; a template
    /// selector picks the template for that context.
    /// </summary>
    public class DataTemplateView : ContentView
    {
        public static readonly BindableProperty ViewItemTemplateProperty = Prop.Of<DataTemplateView, DataTemplate>(nameof(ViewItemTemplate), changed: v => v.Build());

        public DataTemplate ViewItemTemplate { get => (DataTemplate)GetValue(ViewItemTemplateProperty); set => SetValue(ViewItemTemplateProperty, value); }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            Build();
        }

        private void Build()
        {
            if (BindingContext == null)
                return;
            var template = ViewItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(BindingContext, this) : ViewItemTemplate;
            var content = template?.CreateContent();
            Content = content as View ?? (content as ViewCell)?.View;
        }
    }
}
