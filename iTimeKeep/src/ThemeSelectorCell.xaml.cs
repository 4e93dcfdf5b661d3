/*
 * A tappable list cell shows a title, a detail text and a colour swatch, each fed by a one-way
 * bindable property. Property-changed callbacks copy new values into the XAML-defined LabelTitle,
 * LabelThemeName and BoxViewTheme, which InitializeComponent creates in the constructor. Tapping
 * the cell runs the bound command with CommandParameter as its argument.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace iTimeKeep
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class ThemeSelectorCell : ViewCell
	{
		public static readonly BindableProperty CommandProperty =
			BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(CustomTextCellWithDetail), default(ICommand), BindingMode.OneWay);

		public static readonly BindableProperty TitleProperty =
			BindableProperty.Create(nameof(Title), typeof(string), typeof(ThemeSelectorCell), null, BindingMode.OneWay, null, TitleChangedDelegate);
		public static readonly BindableProperty DetailProperty =
			BindableProperty.Create(nameof(Detail), typeof(string), typeof(ThemeSelectorCell), null, BindingMode.OneWay, null, DetailChangedDelegate);
		/// <summary>
		/// CommandParameter is typed as string, so only text can reach the command through this
		/// cell.
		/// </summary>
		public static readonly BindableProperty CommandParameterProperty =
			BindableProperty.Create(nameof(CommandParameter), typeof(string), typeof(ThemeSelectorCell), null, BindingMode.OneWay);
		/// <summary>
		/// Property-changed callbacks do not fire for the default value, so the swatch keeps its
		/// XAML colour until a colour is actually set.
		/// </summary>
		public static readonly BindableProperty ThemeColorProperty =
			BindableProperty.Create(nameof(ThemeColor), typeof(Color), typeof(ThemeSelectorCell), default(Color), BindingMode.OneWay, null, ThemeColorChangedDelegate);

		public ThemeSelectorCell ()
		{
			InitializeComponent ();
			Tapped += OnTapped;
		}

		void OnTapped(object sender, EventArgs e)
		{
			// With no Command bound, or when CanExecute(null) returns false, a tap does nothing.
			if (Command != null && Command.CanExecute (null)) {
				Command.Execute (CommandParameter);
			}
		}

		public ICommand Command {
			get { return (ICommand)GetValue (CommandProperty); }
			set { SetValue (CommandProperty, value); }
		}

		public string Title {
			get {return (string)GetValue (TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}
		static void TitleChangedDelegate (BindableObject bindable, object oldValue, object newValue)
		{
			var o = (ThemeSelectorCell)bindable;
			o.LabelTitle.Text = newValue.ToString ();
		}

		public string Detail {
			get {return (string)GetValue (DetailProperty); }
			set { SetValue(DetailProperty, value); }
		}
		static void DetailChangedDelegate (BindableObject bindable, object oldValue, object newValue)
		{
			var o = (ThemeSelectorCell)bindable;
			// A null Detail is ignored, so LabelThemeName keeps the text it last showed instead of
			// being cleared.
			if (newValue == null) {
				return;
			}

			o.LabelThemeName.Text = newValue.ToString ();
		}

		public string CommandParameter {
			get { return (string)GetValue (CommandParameterProperty); }
			set { SetValue (CommandParameterProperty, value); }
		}

		public Color ThemeColor {
			get { return (Color)GetValue (ThemeColorProperty); }
			set { SetValue (ThemeColorProperty, value); }
		}
		static void ThemeColorChangedDelegate (BindableObject bindable, object oldValue, object newValue)
		{
			var o = (ThemeSelectorCell)bindable;
			var v = (Color)newValue;

			o.BoxViewTheme.BackgroundColor = v;
		}
	}
}
