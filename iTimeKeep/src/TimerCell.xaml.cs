/*
 * Builds a timer card in code: a 3x3 grid whose one-unit outer rows and columns hold PointedLine
 * elements shown while ActiveState is true. The center cell holds a category-colored frame around
 * an elevated MaterialFrame showing title, elapsed time, past-due, template and problem markers,
 * with a selection overlay stacked on top. Every visual is driven by bindings to the cell's item
 * (ActiveState, ElementSelected, TimeEntry fields) and to the cell's own LongPressCommand,
 * SelectedCommand and IsDragAndDropping. The converters declared after the cell turn those values
 * into colors, elevations and text. Style, color and size keys are read from application resources
 * during construction.
 */
using System;

using iTimeKeep.Effects;

using Sharpnado.HorizontalListView.RenderedViews;
using Sharpnado.MaterialFrame;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Timer = iTK_UniversalCore.Timer;

namespace iTimeKeep
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TimerCell : DraggableViewCell
	{
		/// <summary>
		/// Points at this cell; assigned at the start of InitializeComponent.
		/// </summary>
		private TimerCell DraggableViewCell;
		private Grid MainGrid;
		private MaterialFrame MainFrame;
		private Grid GridTimerContainer;
		/// <summary>
		/// Created fully transparent and placed in the same center cell as the category frame, so
		/// it covers the card only when its opacity is raised.
		/// </summary>
		private MaterialFrame SelectedFrame;

		public TimerCell()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Throws if the key is missing from the application resources or holds a different type,
		/// so every key used below must exist at startup; a value declared per platform resolves to
		/// this platform's value.
		/// </summary>
		static T GetResource<T>(string key) =>
			Application.Current.Resources[key] is OnPlatform<T> onPlatform ? onPlatform : (T)Application.Current.Resources[key];

		/// <summary>
		/// Order matters: converters exist before bindings use them, and SelectedFrame is added to
		/// MainGrid after categoryFrame so it draws above it. View is assigned last, once the tree
		/// is complete.
		/// </summary>
		private void InitializeComponent()
		{
			var timerBackgroundIsSelectedConverter = new TimerBackgroundIsSelectedConverter();
			var timerColorIsSelectedConverter = new TimerColorIsSelectedConverter();
			var timerTitleColorIsSelectedConverter = new TimerTitleColorIsSelectedConverter();
			var timerDescriptionConverter = new TimerDescriptionConverter();
			var showTimeFormattedConverter = new ShowTimeFormattedConverter();
			var inverseBoolConverter = new InverseBoolConverter();
			var timerTitleConverter = new TimerTitleConverter();
			var pastDueElevationConverter = new PastDueElevationConverter();
			var pastDueBorderConverter = new PastDueBorderConverter();
			var categoryKeyColorConverter = new CategoryKeyColorConverter();

			DraggableViewCell = this;

			var rootView = new ContentView
			{
				Resources = new ResourceDictionary
				{
					{ "TimerBackgroundIsSelectedConverter", timerBackgroundIsSelectedConverter },
					{ "TimerColorIsSelectedConverter", timerColorIsSelectedConverter },
					{ "TimerTitleColorIsSelectedConverter", timerTitleColorIsSelectedConverter },
					{ "TimerDescriptionConverter", timerDescriptionConverter },
					{ "ShowTimeFormattedConverter", showTimeFormattedConverter },
					{ "InverseBoolConverter", inverseBoolConverter },
					{ "TimerTitleConverter", timerTitleConverter },
					{ "PastDueElevationConverter", pastDueElevationConverter },
					{ "PastDueBorderConverter", pastDueBorderConverter },
					{ "CategoryKeyColorConverter", categoryKeyColorConverter },
				}
			};

			#region >--------------------------- Main grid

			MainGrid = new Grid
			{
				RowSpacing = 0,
				ColumnSpacing = 0,
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(1) },
					new RowDefinition { Height = GridLength.Star },
					new RowDefinition { Height = new GridLength(1) },
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(1) },
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = new GridLength(1) },
				}
			};

			PointedLine CreatePointedLine(LineOrientation orientation)
			{
				var line = new PointedLine
				{
					Style = GetResource<Style>("PointedLineTimer")
				};
				line.SetValue(PointedLine.LineOrientationProperty, orientation);
				line.SetBinding(VisualElement.IsVisibleProperty, "ActiveState");
				return line;
			}

			var topLine = CreatePointedLine(LineOrientation.Horizontal);
			Grid.SetColumn(topLine, 0);
			Grid.SetColumnSpan(topLine, 2);
			Grid.SetRow(topLine, 0);
			MainGrid.Children.Add(topLine);

			var leftLine = CreatePointedLine(LineOrientation.Vertical);
			Grid.SetColumn(leftLine, 0);
			Grid.SetRow(leftLine, 0);
			Grid.SetRowSpan(leftLine, 2);
			MainGrid.Children.Add(leftLine);

			var bottomLine = CreatePointedLine(LineOrientation.Horizontal);
			Grid.SetColumn(bottomLine, 0);
			Grid.SetColumnSpan(bottomLine, 2);
			Grid.SetRow(bottomLine, 2);
			MainGrid.Children.Add(bottomLine);

			var rightLine = CreatePointedLine(LineOrientation.Vertical);
			Grid.SetColumn(rightLine, 2);
			Grid.SetRow(rightLine, 0);
			Grid.SetRowSpan(rightLine, 2);
			MainGrid.Children.Add(rightLine);

			#endregion

			#region >--------------------------- Timer frame

			var categoryFrame = new Frame
			{
				Padding = new Thickness(6, 2, 0.5, 0.5),
				CornerRadius = 5,
				BorderColor = Color.Transparent
			};
			Grid.SetRow(categoryFrame, 1);
			Grid.SetColumn(categoryFrame, 1);
			categoryFrame.SetBinding(VisualElement.BackgroundColorProperty, new Binding("TimeEntry.CategoryId", converter: categoryKeyColorConverter));

			MainFrame = new MaterialFrame
			{
				Opacity = 1,
				CornerRadius = 0,
				Padding = new Thickness(0),
				Margin = new Thickness(0, 0, 2, 2)
			};
			MainFrame.SetBinding(MaterialFrame.ElevationProperty, new Binding("TimeEntry.IsPastTimer", converter: pastDueElevationConverter));
			MainFrame.SetBinding(VisualElement.BackgroundColorProperty, new Binding("ElementSelected", converter: timerBackgroundIsSelectedConverter));
			MainFrame.SetBinding(MaterialFrame.LightThemeBackgroundColorProperty, new Binding("ElementSelected", converter: timerBackgroundIsSelectedConverter));

			var dragTrigger = new DataTrigger(typeof(MaterialFrame))
			{
				Binding = new Binding("IsDragAndDropping", source: this),
				Value = "True"
			};
			dragTrigger.Setters.Add(new Setter { Property = MaterialFrame.ElevationProperty, Value = 8 });
			MainFrame.Triggers.Add(dragTrigger);

			GridTimerContainer = new Grid
			{
				Padding = new Thickness(4),
				RowSpacing = 0,
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(60) },
					new RowDefinition { Height = new GridLength(30) },
				}
			};
			GridTimerContainer.SetBinding(LongTouchEffect.CommandProperty, new Binding("LongPressCommand", source: this));
			GridTimerContainer.SetBinding(LongTouchEffect.CommandParameterProperty, "TimeEntry");
			GridTimerContainer.SetBinding(LongTouchEffect.TapCommandProperty, new Binding("SelectedCommand", source: this));
			GridTimerContainer.SetBinding(LongTouchEffect.TapCommandParameterProperty, ".");
			GridTimerContainer.Effects.Add(new LongTouchEffect());

			var pastDueFrame = new Frame
			{
				BackgroundColor = GetResource<Color>("PrimaryErrorColorMedium"),
				HasShadow = false,
				Margin = new Thickness(-4, 0, -4, 4),
				TranslationY = -4
			};
			Grid.SetRowSpan(pastDueFrame, 2);
			pastDueFrame.SetBinding(VisualElement.IsVisibleProperty, "TimeEntry.IsPastTimer");
			pastDueFrame.SetBinding(Frame.BorderColorProperty, new Binding("TimeEntry.IsPastTimer", converter: pastDueBorderConverter));
			GridTimerContainer.Children.Add(pastDueFrame);

			var titleLabel = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center,
				LineBreakMode = LineBreakMode.TailTruncation,
				MaxLines = 2,
				Margin = new Thickness(4, 0, 4, 0),
				Style = GetResource<Style>("LabelSubtitle2StyleBold")
			};
			Grid.SetRow(titleLabel, 0);
			titleLabel.SetBinding(Label.TextProperty, new Binding(".", converter: timerTitleConverter));
			titleLabel.SetBinding(Label.TextColorProperty, new Binding("ElementSelected", converter: timerTitleColorIsSelectedConverter));
			GridTimerContainer.Children.Add(titleLabel);

			var pastDueLabel = new Label
			{
				Style = GetResource<Style>("PastDue"),
				FontSize = GetResource<double>("Body2"),
				TranslationX = 5,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Start
			};
			Grid.SetRow(pastDueLabel, 0);
			pastDueLabel.SetBinding(VisualElement.IsVisibleProperty, "TimeEntry.IsPastTimer");
			pastDueLabel.SetBinding(Label.TextColorProperty, new Binding("ElementSelected", converter: timerColorIsSelectedConverter, converterParameter: "Warning"));
			GridTimerContainer.Children.Add(pastDueLabel);

			var timeLabel = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center,
				Style = GetResource<Style>("LabelH5Style"),
				TranslationY = -10
			};
			Grid.SetRow(timeLabel, 1);
			timeLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ElementSelected", converter: inverseBoolConverter));
			timeLabel.SetBinding(Label.TextColorProperty, new Binding("ElementSelected", converter: timerColorIsSelectedConverter));
			timeLabel.SetBinding(Label.TextProperty, new MultiBinding
			{
				Converter = showTimeFormattedConverter,
				Bindings =
				{
					new Binding("TimeEntry.TotalTimerRunningTimeInMs"),
					new Binding("TimeEntry.WorkHours"),
				}
			});
			GridTimerContainer.Children.Add(timeLabel);

			var dotsProgress = new DotsProgress
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.EndAndExpand,
				TranslationY = Device.RuntimePlatform == Device.Android ? 15 : 25
			};
			Grid.SetRow(dotsProgress, 0);
			Grid.SetRowSpan(dotsProgress, 1);
			dotsProgress.SetBinding(VisualElement.IsVisibleProperty, "ElementSelected");
			dotsProgress.SetBinding(DotsProgress.IsRunningProperty, "TimeEntry.IsTimerRunning");
			GridTimerContainer.Children.Add(dotsProgress);

			var templateLabel = new Label
			{
				Style = GetResource<Style>("PinIcon"),
				FontSize = GetResource<double>("Caption"),
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.End,
				TranslationY = -10,
				TranslationX = -3
			};
			Grid.SetRow(templateLabel, 1);
			templateLabel.SetBinding(VisualElement.IsVisibleProperty, "TimeEntry.IsTemplate");
			templateLabel.SetBinding(Label.TextColorProperty, new Binding("ElementSelected", converter: timerColorIsSelectedConverter));
			GridTimerContainer.Children.Add(templateLabel);

			var problemsLabel = new Label
			{
				Style = GetResource<Style>("AlarmExclamation"),
				FontSize = GetResource<double>("Caption"),
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.End,
				TranslationY = -10
			};
			Grid.SetRow(problemsLabel, 1);
			problemsLabel.SetBinding(VisualElement.IsVisibleProperty, "TimeEntry.HasProblems");
			problemsLabel.SetBinding(Label.TextColorProperty, new Binding("ElementSelected", converter: timerColorIsSelectedConverter, converterParameter: "Warning"));
			GridTimerContainer.Children.Add(problemsLabel);

			MainFrame.Content = GridTimerContainer;
			categoryFrame.Content = MainFrame;
			MainGrid.Children.Add(categoryFrame);

			#endregion

			#region >--------------------------- Selected frame

			SelectedFrame = new MaterialFrame
			{
				Opacity = 0,
				Padding = new Thickness(0)
			};
			Grid.SetRow(SelectedFrame, 1);
			Grid.SetColumn(SelectedFrame, 1);

			var selectedGrid = new Grid
			{
				BackgroundColor = GetResource<Color>("LightGray"),
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(55, GridUnitType.Star) },
					new RowDefinition { Height = new GridLength(45, GridUnitType.Star) },
				}
			};

			var selectedTitleLabel = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center,
				LineBreakMode = LineBreakMode.TailTruncation,
				Margin = new Thickness(4, 4, 4, 0),
				MaxLines = 2,
				Style = GetResource<Style>("LabelSubtitle2Style"),
				TextColor = GetResource<Color>("ForeColor")
			};
			Grid.SetRow(selectedTitleLabel, 0);
			selectedTitleLabel.SetBinding(Label.TextProperty, new Binding(".", converter: timerTitleConverter));
			selectedGrid.Children.Add(selectedTitleLabel);

			var selectedIconLabel = new Label
			{
				FontFamily = GetResource<string>("FontAwesomeSolid"),
				Text = "\uF058",
				FontSize = GetResource<double>("H5"),
				VerticalTextAlignment = TextAlignment.Start,
				HorizontalTextAlignment = TextAlignment.Center
			};
			Grid.SetRow(selectedIconLabel, 1);
			selectedIconLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryAccentColor");
			selectedGrid.Children.Add(selectedIconLabel);

			SelectedFrame.Content = selectedGrid;
			MainGrid.Children.Add(SelectedFrame);

			#endregion

			rootView.Content = MainGrid;
			View = rootView;
		}
	}

	#region >--------------------------- Converts

	//    ██████╗ ██████╗ ███╗   ██╗██╗   ██╗███████╗██████╗ ████████╗███████╗██████╗ ███████╗
	//   ██╔════╝██╔═══██╗████╗  ██║██║   ██║██╔════╝██╔══██╗╚══██╔══╝██╔════╝██╔══██╗██╔════╝
	//   ██║     ██║   ██║██╔██╗ ██║██║   ██║█████╗  ██████╔╝   ██║   █████╗  ██████╔╝███████╗
	//   ██║     ██║   ██║██║╚██╗██║╚██╗ ██╔╝██╔══╝  ██╔══██╗   ██║   ██╔══╝  ██╔══██╗╚════██║
	//   ╚██████╗╚██████╔╝██║ ╚████║ ╚████╔╝ ███████╗██║  ██║   ██║   ███████╗██║  ██║███████║
	//    ╚═════╝ ╚═════╝ ╚═╝  ╚═══╝  ╚═══╝  ╚══════╝╚═╝  ╚═╝   ╚═╝   ╚══════╝╚═╝  ╚═╝╚══════╝
	//
	
	public class TimerDescriptionConverter : Base.BaseLocalizeExtension, IValueConverter
	{
		/// <summary>
		/// Picks the first text that applies, in this order: no timer, template, past due, then the
		/// category.
		/// </summary>
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var newLine = Environment.NewLine;
			var timer = value as Timer;

			// Without a resource manager, no text can be looked up, so every case yields empty
			// text.
			if (ResourceManager is null)
				return string.Empty;

			if (timer is null)
				return string.Format(ResourceManager.GetString("Select a timer description"));

			if (timer.TimeEntry.IsTemplate)
				return string.Format(ResourceManager.GetString("Template for workflow description"));

			// The past-due format string receives a line break as its only argument.
			if (timer.TimeEntry.IsPastTimer)
				return string.Format(ResourceManager.GetString("PastDue Tag@0"), Environment.NewLine);

			// A missing category passes null, which string.Format renders as empty text.
			return string.Format(ResourceManager.GetString("Timer category@0"), timer.Category?.CategoryName);
		}


		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
			string.Empty;
	}
	//Timer Background
	public class TimerBackgroundIsSelectedConverter : IValueConverter
	{
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// A bound true becomes "True" and parses; null or non-boolean values leave false,
			// giving the unselected color.
			bool.TryParse(value?.ToString(), out var param);

			return param
			? ColorStyle.ForeColor
			: ColorStyle.LightGray;
		}


		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
			throw new NotSupportedException();
	}
	//Timer Title Color
	public class TimerTitleColorIsSelectedConverter : IValueConverter
	{
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			bool.TryParse(value?.ToString(), out var param);

			// The inverse of the selected background: light title on the ForeColor background,
			// black on light gray.
			return param
			? ColorStyle.LightGray
			: ColorStyle.Black;
		}


		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
			throw new NotSupportedException();
	}
	//Timer Color
	public class TimerColorIsSelectedConverter : IValueConverter
	{
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			bool.TryParse(value?.ToString(), out var param);

			// Used for the time, template and warning labels; the "Warning" parameter passed by
			// some bindings is ignored here.
			return param
			? ColorStyle.Black
			: ColorStyle.ForeColor;
		}


		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
			throw new NotSupportedException();
	}
	//Timer Title
	public class TimerTitleConverter : Base.BaseLocalizeExtension, IValueConverter
	{
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var timer = value as Timer;



			if (timer is null)
				return $"{Resource.GetText("Select a timer")}";

			// A template with no category shows an empty title.
			if (timer.TimeEntry.IsTemplate)
				return $"{timer.Category?.CategoryName}";

			// Without a category, the title falls back to the work date in the current culture's
			// short date format.
			if (timer.Category is null)
				return $"{timer.TimeEntry.WorkDateAsDate.ToShortDateString()}";

			return timer.Category.CategoryName;
		}


		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
			string.Empty;
	}
	//Timer
	public class ShowTimeFormattedConverter : Base.BaseLocalizeExtension, IMultiValueConverter
	{
		public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// A null array or any count other than two yields the localized "00:00", or empty text
			// when no resource manager exists.
			if (values?.Length != 2)
				return $"{ResourceManager?.GetString("00:00")}"; ;

			// Unparsable inputs leave 0 milliseconds and 0 work hours.
			long.TryParse(values[0]?.ToString(), out var timerTotalInMs);
			decimal.TryParse(values[1]?.ToString(), out var workHours);

			var dates = DateTimes.GetDatesFromLong(timerTotalInMs);
			// Recombines hours, minutes and seconds into milliseconds and divides by an hour,
			// giving decimal hours; with 1 h 30 min and Dates.HourInMs of 3,600,000, result is
			// 1.5.
			var longTime = dates.Hours * Dates.HourInMs +
				dates.Seconds * Dates.SecondInMs +
				dates.Minutes * Dates.MinuteInMs;

			decimal result = (decimal)longTime / Dates.HourInMs;





			#region >--------------------------- Formating


			// The time label in this cell passes no parameter, so it takes this path.
			if (parameter is null)
				return Wrapper.GetTimeFormatted(result);


			// "True" parses only as a boolean and "2" only as a decimal, so each parameter selects
			// a single branch below.
			bool.TryParse(parameter.ToString(), out var paramBool);
			decimal.TryParse(parameter.ToString(), out var paramDecimal);


			// Compares elapsed hours to the entry's work hours and returns a marker letter rather
			// than a time.
			if (paramBool)
				return result >= workHours
					? "A"
					: "B";


			// Any positive number formats the time; only exactly 2 also shows the partial value.
			if (paramDecimal > 0)
				return Wrapper.GetTimeFormatted(result, showPartialValue: paramDecimal == 2);

			#endregion
			return Wrapper.GetTimeFormatted(result);
		}


		public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) =>
			new object[] { $"{ResourceManager?.GetString("00:00")}", string.Empty };
	}



	//Inversed bool to visibilioty
	public class InverseBoolConverter : IValueConverter
	{
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Interpolation turns null into empty text, which fails to parse, so null yields true.
			bool.TryParse($"{value}", out var param);

			return param ? false : true;
		}


		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) => throw new NotSupportedException();
	}




	public class PastDueElevationConverter : IValueConverter
	{
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			bool.TryParse(value?.ToString(), out var param);

			// Past-due cards get elevation 5 in the dark theme and 1 otherwise; others get 0.
			// While dragging, the cell's trigger sets elevation 8 instead.
			return param
			? Application.Current.RequestedTheme == OSAppTheme.Dark
				? 5d
				: 1d
			: 0d;
		}


		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
			throw new NotSupportedException();
	}

	public class PastDueBorderConverter : IValueConverter
	{
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			bool.TryParse(value?.ToString(), out var param);

			return param
			? ColorStyle.PrimaryErrorColorMedium
			: Color.Transparent;
		}


		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
			throw new NotSupportedException();
	}

	public class CategoryKeyColorConverter : Base.BaseHelper, IValueConverter
	{
		/// <summary>
		/// Captured once per converter instance, when the cell creates it.
		/// </summary>
		readonly Color _default = ColorStyle.LightGray;

		bool _isDarkTheme => Application.Current.RequestedTheme == OSAppTheme.Dark;
		/// <summary>
		/// True while ColorStyle.LightGray still equals the captured value; once it differs, colors
		/// are adjusted for the current theme.
		/// </summary>
		bool _isNormal => ColorStyle.LightGray == _default;


		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// A null or non-integer category id returns the default gray.
			if (!int.TryParse(value?.ToString(), out var param))
				return _default;

			var result = value is null
				? _default
				: Wrapper.GetFromColorKey(param);

			// In the dark theme the color is converted as dark and not inverted; in the light
			// theme it is inverted.
			return _isNormal
				? result
				: result.Convert(_isDarkTheme, isInverted: !_isDarkTheme);
		}


		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
			string.Empty;
	}

	#endregion
}
