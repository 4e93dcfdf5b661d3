/*
 * Small Xamarin.Forms controls that add bindable properties, created through Prop.Of, to an
 * editor, an entry and labels. LabelButton turns a tap into a command call, and SelectedIcon keeps
 * its glyph, colour and size in step with its properties through change callbacks.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace iTimeKeep
{
    /// <summary>A multi-line text field with a placeholder (the app's styled editor).</summary>
    public class PlaceholderEditor : Editor
    {
    }

    /// <summary>A text field whose placeholder may use a font of its own.</summary>
    public class CustomEntryField : Entry
    {
        public static readonly BindableProperty PlaceholderFontFamilyProperty = Prop.Of<CustomEntryField, string>(nameof(PlaceholderFontFamily));

        public string PlaceholderFontFamily { get => (string)GetValue(PlaceholderFontFamilyProperty); set => SetValue(PlaceholderFontFamilyProperty, value); }
    }

    /// <summary>The label of a table cell, in the theme's text colour unless set.</summary>
    public class CellLabel : Label
    {
        /// <summary>
        /// As a dynamic resource, the colour follows a theme change at run time; a TextColor set on
        /// the label replaces it.
        /// </summary>
        public CellLabel() => SetDynamicResource(TextColorProperty, "ForeColor");
    }

    /// <summary>A label that runs Command with CommandParameter when tapped.</summary>
    public class LabelButton : Label
    {
        public static readonly BindableProperty CommandProperty = Prop.Of<LabelButton, ICommand>(nameof(Command));
        public static readonly BindableProperty CommandParameterProperty = Prop.Of<LabelButton, object>(nameof(CommandParameter));

        public LabelButton()
        {
            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { if (Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter); })
            });
        }

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
    }

    /// <summary>The checked / unchecked circle (icon font) of a selectable row.</summary>
    public class SelectedIcon : Label
    {
        public const string Checked = "\uE91E", Unchecked = "\uE91D";

        /// <summary>
        /// A change callback runs only when the value changes, so the default false never sets
        /// Text; the constructor sets the unchecked glyph itself.
        /// </summary>
        public static readonly BindableProperty IsSelectedProperty = Prop.Of<SelectedIcon, bool>(nameof(IsSelected), changed: i => i.Text = i.IsSelected ? Checked : Unchecked);
        public static readonly BindableProperty IconColorProperty = Prop.Of<SelectedIcon, Color>(nameof(IconColor), Color.Default, i => i.TextColor = i.IconColor);
        /// <summary>
        /// The default size of 18 is never passed through the callback, which is why the
        /// constructor copies IconSize into FontSize.
        /// </summary>
        public static readonly BindableProperty IconSizeProperty = Prop.Of<SelectedIcon, double>(nameof(IconSize), 18d, i => i.FontSize = i.IconSize);

        public SelectedIcon()
        {
            // The style comes from the "LabelIcon" resource, which gives the icon font that the
            // glyphs need.
            SetDynamicResource(StyleProperty, "LabelIcon");
            Text = Unchecked;
            FontSize = IconSize;
        }

        public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }
        public Color IconColor { get => (Color)GetValue(IconColorProperty); set => SetValue(IconColorProperty, value); }
        public double IconSize { get => (double)GetValue(IconSizeProperty); set => SetValue(IconSizeProperty, value); }
    }
}
