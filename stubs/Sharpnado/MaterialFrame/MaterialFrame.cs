// Stand-in for the Sharpnado.MaterialFrame package (not served by NuGet here), written from the app's calls.
using Xamarin.Forms;

namespace Sharpnado.MaterialFrame
{
    /// <summary>
    /// A Frame with a material elevation (a shadow from 1 up) and a background colour for the light
    /// theme; CornerRadius, Padding and the rest are the Frame's own. Elevation is an int: the
    /// app's trigger setter gives an int, and Forms undoes a trigger only if the value is equal.
    /// </summary>
    public class MaterialFrame : Frame
    {
        public static readonly BindableProperty ElevationProperty = BindableProperty.Create(
            nameof(Elevation), typeof(int), typeof(MaterialFrame), 0,
            propertyChanged: (b, o, n) => ((MaterialFrame)b).HasShadow = (int)n > 0);

        public static readonly BindableProperty LightThemeBackgroundColorProperty = BindableProperty.Create(
            nameof(LightThemeBackgroundColor), typeof(Color), typeof(MaterialFrame), Color.Default,
            propertyChanged: (b, o, n) => ((MaterialFrame)b).ApplyLightThemeColor());

        public MaterialFrame()
        {
            HasShadow = false;
        }

        public int Elevation
        {
            get => (int)GetValue(ElevationProperty);
            set => SetValue(ElevationProperty, value);
        }

        public Color LightThemeBackgroundColor
        {
            get => (Color)GetValue(LightThemeBackgroundColorProperty);
            set => SetValue(LightThemeBackgroundColorProperty, value);
        }

        private void ApplyLightThemeColor()
        {
            if (!LightThemeBackgroundColor.IsDefault && Application.Current?.RequestedTheme != OSAppTheme.Dark)
            {
                BackgroundColor = LightThemeBackgroundColor;
            }
        }
    }
}
