// Stand-in for the Sharpnado.Shadows package (not served by NuGet here), written from the app's calls.
using Xamarin.Forms;

namespace Sharpnado.Shades
{
    /// <summary>One shadow: a copy of the content's shape in Color, moved by Offset.</summary>
    public class Shade
    {
        public Point Offset { get; set; }

        public double Opacity { get; set; } = 1;

        public Color Color { get; set; } = Color.Black;
    }
}
