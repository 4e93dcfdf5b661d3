using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using iTimeKeep.Client;
using iTimeKeep.Client.Services.CategoryColorCode;
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep.Base
{
    /// <summary>
    /// Base of the converters that format timer values: time arithmetic and the app's time and
    /// category colour formatting.
    /// </summary>
    public abstract class BaseHelper
    {
        protected static class Dates
        {
            public const long SecondInMs = 1000, MinuteInMs = 60 * SecondInMs, HourInMs = 60 * MinuteInMs;
        }

        protected static class DateTimes
        {
            /// <summary>Milliseconds as a span (its Hours, Minutes and Seconds parts).</summary>
            public static TimeSpan GetDatesFromLong(long milliseconds) => TimeSpan.FromMilliseconds(milliseconds);
        }

        protected static class Wrapper
        {
            /// <summary>
            /// Hours in the user's time format (decimal or hours:minutes); the partial value adds
            /// the seconds.
            /// </summary>
            public static string GetTimeFormatted(decimal hours, bool showPartialValue = false) =>
                showPartialValue ? TimeSpan.FromHours((double)hours).ToString(@"hh\:mm\:ss") : hours.ToStringFormatHour();

            /// <summary>The colour of the user's timer category with this id; light gray if unknown.</summary>
            public static Color GetFromColorKey(int categoryId)
            {
                var rgb = Factory.Resolve<ICategoryColorCodeService>()?.Categories?
                    .FirstOrDefault(c => c.CategoryId == categoryId)?.TimeColor?.RGB;
                return string.IsNullOrWhiteSpace(rgb) ? ColorStyle.LightGray : Color.FromHex(rgb);
            }
        }
    }

    /// <summary>
    /// Base of the converters that show localised text; as a markup extension a converter can be
    /// used inline (Converter={local:X}).
    /// </summary>
    public abstract class BaseLocalizeExtension : BaseHelper, IMarkupExtension
    {
        protected static ResourceManager ResourceManager { get; } = new TextResources();

        protected static class Resource
        {
            public static string GetText(string key) => ResourceManager.GetString(key) ?? key;
        }

        public object ProvideValue(IServiceProvider serviceProvider) => this;

        /// <summary>The app's texts (English), by key; "@0"/"@1" in a key mark its format arguments.</summary>
        private sealed class TextResources : ResourceManager
        {
            private static readonly Dictionary<string, string> Texts = new Dictionary<string, string>
            {
                ["00:00"] = "00:00",
                ["Select a timer"] = "Select a timer",
                ["Select a timer description"] = "Tap a timer to select it",
                ["Template for workflow description"] = "Template for a workflow",
                ["PastDue Tag@0"] = "Past due{0}",
                ["Timer category@0"] = "{0}",
                ["Timer category job code@0@1"] = "{0}{1}",
            };

            public override string GetString(string name) => GetString(name, null);

            public override string GetString(string name, CultureInfo culture) => Texts.TryGetValue(name, out var text) ? text : null;
        }
    }
}

namespace iTimeKeep
{
    /// <summary>The theme colours, read from the application resources at each use.</summary>
    public static class ColorStyle
    {
        public static Color Black => Color.Black;
        public static Color ForeColor => Get("ForeColor");
        public static Color LightGray => Get("LightGray");
        public static Color PrimaryErrorColorMedium => Get("PrimaryErrorColorMedium");

        public static Color Get(string key) => Application.Current?.Resources.Get<Color>(key) ?? Color.Default;

        /// <summary>
        /// The colour adapted to the theme: lighter on a dark theme, darker when inverted (a
        /// colour made for the dark theme shown on a light one).
        /// </summary>
        public static Color Convert(this Color color, bool isDarkTheme, bool isInverted = false) =>
            color.AddLuminosity((isDarkTheme ? .1 : 0) - (isInverted ? .1 : 0));
    }
}
