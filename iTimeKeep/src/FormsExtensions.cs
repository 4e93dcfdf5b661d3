/*
 * Converts Forms colours into System.Drawing colours and picks the theme colour for an issue's
 * severity from the application resources.
 */
using iTK_UniversalCore;
using Xamarin.Forms;
using DrawingColor = System.Drawing.Color;

namespace iTimeKeep
{
    /// <summary>
    /// Colour helpers of the Forms side.
    /// </summary>
    public static class FormsExtensions
    {
        public static DrawingColor ToSystemColor(this Color color)
        {
            // Forms holds each channel as 0 to 1. Each one is scaled to 0 to 255 and truncated, so
            // 0.5 becomes 127.
            return DrawingColor.FromArgb((int)(color.A * 255), (int)(color.R * 255), (int)(color.G * 255), (int)(color.B * 255));
        }

        /// <summary>
        /// The theme colour of an issue's severity.
        /// </summary>
        public static Color GetColor(this Severity severity)
        {
            // Only Error and Warning have colours of their own. Every other severity gets the
            // accent colour. Application.Current must already exist.
            switch (severity)
            {
                case Severity.Error:
                    return Application.Current.Resources.Get<Color>("PrimaryErrorColor");
                case Severity.Warning:
                    return Application.Current.Resources.Get<Color>("PrimaryWarningColor");
                default:
                    return Application.Current.Resources.Get<Color>("PrimaryAccentColor");
            }
        }
    }
}
