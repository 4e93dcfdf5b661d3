// Stand-in for the Sharpnado.Shadows package (not served by NuGet here), written from the app's calls.
using System.Collections.Generic;
using Xamarin.Forms;

namespace Sharpnado.Shades
{
    /// <summary>
    /// Shows its Content over one shadow per Shade: a box of the shade's colour and opacity that
    /// fills the content's cell (with the content's corners when it is a BoxView), moved by the
    /// offset. The boxes ask for no size of their own, so the content alone sizes the view.
    /// </summary>
    public class Shadows : ContentView
    {
        public static readonly BindableProperty ShadesProperty = BindableProperty.Create(
            nameof(Shades), typeof(IEnumerable<Shade>), typeof(Shadows), null,
            propertyChanged: (b, o, n) => ((Shadows)b).BuildTemplate());

        public IEnumerable<Shade> Shades
        {
            get => (IEnumerable<Shade>)GetValue(ShadesProperty);
            set => SetValue(ShadesProperty, value);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == ContentProperty.PropertyName)
            {
                BuildTemplate();
            }
        }

        private void BuildTemplate()
        {
            var shades = Shades;
            var content = Content;
            ControlTemplate = new ControlTemplate(() =>
            {
                var grid = new Grid();
                foreach (var shade in shades ?? new Shade[0])
                {
                    grid.Children.Add(new BoxView
                    {
                        Color = shade.Color,
                        Opacity = shade.Opacity,
                        TranslationX = shade.Offset.X,
                        TranslationY = shade.Offset.Y,
                        CornerRadius = (content as BoxView)?.CornerRadius ?? default(CornerRadius),
                        WidthRequest = 0,
                        HeightRequest = 0,
                        InputTransparent = true
                    });
                }
                grid.Children.Add(new ContentPresenter());
                return grid;
            });
        }
    }
}
