using System;
using System.Collections.Generic;
using System.Globalization;
using iTimeKeep.Client;
using Xamarin.Forms;

namespace iTimeKeep
{
    /// <summary>The colour of a stats field (billable, draft, released, goal, missing...), from the theme.</summary>
    public class FieldTypeToColor : ValueConverter<FieldType>
    {
        public FieldTypeToColor() : base(field => ColorStyle.Get(ColorKey(field))) { }

        internal static string ColorKey(FieldType field)
        {
            switch (field)
            {
                case FieldType.Billable: return "BillableColor";
                case FieldType.Draft: return "DraftColor";
                case FieldType.Error: return "ErrorsColor";
                case FieldType.Released: return "ReleasedColor";
                case FieldType.NonBillable: return "NonBillableColor";
                case FieldType.UnReleased: return "UnReleasedColor";
                case FieldType.Goal: return "GoalColor";
                case FieldType.Missing: return "MissingColor";
                case FieldType.UnSubmitted: return "UnSubmittedColor";
                default: return "ForeColor";
            }
        }
    }

    public class FieldStyleToColorConverter : FieldTypeToColor
    {
    }

    /// <summary>
    /// The background of an area (a calendar day) of a stats field: a light tint of the field's
    /// colour; the plain background for totals.
    /// </summary>
    public class AreaStyleToColorConverter : ValueConverter<FieldType>
    {
        public AreaStyleToColorConverter() : base(field =>
            field == FieldType.Header || field == 0 ? ColorStyle.Get("BackColor") : ColorStyle.Get(FieldTypeToColor.ColorKey(field)).MultiplyAlpha(.15)) { }
    }

    /// <summary>The colour of the app logo in the selected theme (SYTEZA, ALVATIA, DAWN, AQUA).</summary>
    public class LogoColorConverter : ValueConverter<string>
    {
        private static readonly Dictionary<string, string> ThemeColors = new Dictionary<string, string>
        {
            [Keys.SytezaTheme] = "SytezaThemeColor",
            [Keys.AlvatiaTheme] = "AlvatiaThemeColor",
            [Keys.DawnTheme] = "DawnThemeColor",
            [Keys.AquaTheme] = "AquaThemeColor",
        };

        public LogoColorConverter() : base(theme =>
            ColorStyle.Get(theme != null && ThemeColors.TryGetValue(theme.ToUpperInvariant(), out var key) ? key : "PrimaryAccentColor")) { }
    }

    /// <summary>The accent colour when enabled, gray when not.</summary>
    public class IsEnabledToColorConverter : ValueConverter<bool>
    {
        public IsEnabledToColorConverter() : base(enabled => ColorStyle.Get(enabled ? "PrimaryAccentColor" : "Gray")) { }
    }

    /// <summary>The background of a row: a clear accent tint when selected, none otherwise.</summary>
    public class SelectedBackColorConverter : ValueConverter<bool>
    {
        public SelectedBackColorConverter() : base(selected => selected ? ColorStyle.Get("PrimaryAccentColorClear") : Color.Transparent) { }
    }

    /// <summary>A System.Drawing colour (as view models hold them) as a Xamarin.Forms colour.</summary>
    public class ColorToXamarinColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is System.Drawing.Color c ? Color.FromRgba(c.R, c.G, c.B, c.A) : value is Color ? value : Color.Default;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is Color c ? System.Drawing.Color.FromArgb((int)(c.A * 255), (int)(c.R * 255), (int)(c.G * 255), (int)(c.B * 255)) : System.Drawing.Color.Empty;
    }
}
