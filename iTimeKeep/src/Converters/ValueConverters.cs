using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;

namespace iTimeKeep
{
    /// <summary>
    /// A one-way converter from a value of type T (default(T) for anything else) and the
    /// converter parameter.
    /// </summary>
    public abstract class ValueConverter<T> : IValueConverter
    {
        private readonly Func<T, object, object> _convert;

        protected ValueConverter(Func<T, object> convert) : this((value, parameter) => convert(value)) { }

        protected ValueConverter(Func<T, object, object> convert) => _convert = convert;

        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            _convert(value is T typed ? typed : default(T), parameter);

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }

    public class ReverseBool : ValueConverter<bool>
    {
        public ReverseBool() : base(b => !b) { }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }

    /// <summary>Visible only for VisibilityStyles.Visible (hidden and collapsed rows are not shown).</summary>
    public class VisibilityToBoolConverter : ValueConverter<VisibilityStyles>
    {
        public VisibilityToBoolConverter() : base(v => v == VisibilityStyles.Visible) { }
    }

    /// <summary>True while the text is empty: what shows in place of a missing text (such as a template alias).</summary>
    public class StringToBoolConverter : ValueConverter<string>
    {
        public StringToBoolConverter() : base(s => string.IsNullOrEmpty(s)) { }
    }

    /// <summary>True when there is text.</summary>
    public class StringToBoolInvertedConverter : ValueConverter<string>
    {
        public StringToBoolInvertedConverter() : base(s => !string.IsNullOrEmpty(s)) { }
    }

    public class StringToUpperConverter : ValueConverter<string>
    {
        public StringToUpperConverter() : base(s => s?.ToUpper()) { }
    }

    public class CapitalLettersConverter : StringToUpperConverter
    {
    }

    /// <summary>The checked or unchecked circle glyph (icon font) for a selection.</summary>
    public class CheckedConverter : ValueConverter<bool>
    {
        public CheckedConverter() : base(selected => selected ? SelectedIcon.Checked : SelectedIcon.Unchecked) { }
    }

    public class SelectIconConverter : CheckedConverter
    {
    }

    /// <summary>The number of items of a collection (0 for none).</summary>
    public class CollectionCountConverter : ValueConverter<IEnumerable>
    {
        public CollectionCountConverter() : base(items => items is ICollection c ? c.Count : items?.Cast<object>().Count() ?? 0) { }
    }

    /// <summary>True when a list has nothing to show (to show its "nothing here" text).</summary>
    public class DataSourceConverter : ValueConverter<IEnumerable>
    {
        public DataSourceConverter() : base(items => items == null || !items.Cast<object>().Any()) { }
    }

    /// <summary>"Jane Doe" gives "JD": the first letters of the first and last names.</summary>
    public class FullNameToInitialsConverter : ValueConverter<string>
    {
        public FullNameToInitialsConverter() : base(name =>
        {
            var parts = (name ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            return parts.Length == 0 ? "" : (parts.Length == 1 ? parts[0].Substring(0, 1) : $"{parts[0][0]}{parts[parts.Length - 1][0]}").ToUpper();
        }) { }
    }

    /// <summary>A list's width less the parameter (a margin), for rows as wide as the list; -1 while the list has no width.</summary>
    public class MenuFitWidthConverter : ValueConverter<double>
    {
        public MenuFitWidthConverter() : base((width, margin) =>
            width > 0 ? width - double.Parse(margin?.ToString() ?? "0", CultureInfo.InvariantCulture) : -1d) { }
    }

    /// <summary>
    /// Opacity of a menu item (the parameter): dimmed while offline, except the sections that
    /// work offline (TemporaryMatters, MyShortcuts).
    /// </summary>
    public class OpacityOfflineMenuItemConverter : ValueConverter<bool>
    {
        public OpacityOfflineMenuItemConverter() : base((offline, item) =>
            offline && !(item as string == "TemporaryMatters" || item as string == "MyShortcuts") ? .5 : 1d) { }
    }

    /// <summary>The style of the filter button: FilterActive when a filter is on, Filter otherwise.</summary>
    public class FilterActiveConverter : ValueConverter<bool>
    {
        public FilterActiveConverter() : base(active => Application.Current?.Resources.Get<Style>(active ? "FilterActive" : "Filter")) { }
    }
}
