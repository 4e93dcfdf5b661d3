// Stand-in for the Sharpnado.Shadows package (not served by NuGet here), written from the app's calls.
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Sharpnado.Shades
{
    /// <summary>XAML shorthand for a Shades list of one Shade: {SingleShade Offset='1, 1', Opacity=0.3, Color=...}.</summary>
    [AcceptEmptyServiceProvider]
    public class SingleShade : IMarkupExtension<IEnumerable<Shade>>
    {
        public Point Offset { get; set; }

        public double Opacity { get; set; } = 1;

        public Color Color { get; set; } = Color.Black;

        public IEnumerable<Shade> ProvideValue(IServiceProvider serviceProvider)
        {
            return new[] { new Shade { Offset = Offset, Opacity = Opacity, Color = Color } };
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
