/*
 * Month-view date picker. The constructor sizes a 7x7 grid from the main page width, fills in the
 * weekday initials and hooks up the Today and Yesterday buttons. Setting SelectedDate runs
 * InitCalendar, which clears the day buttons and rebuilds whole weeks, from the week start on or
 * before the 1st to the week end on or after the last day. Day buttons, Today and Yesterday all
 * set SelectedDate and then run SelectDateCommand, so one tap both redraws the grid and notifies
 * the bound command. NextMonth and PrevMonth page from currentDateLoaded without changing the
 * selection.
 */
using System;
using System.Globalization;
using System.Windows.Input;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;
using Plugin.Media.Abstractions;
using Splat;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DateTimeExtensions=iTimeKeep.Client.DateTimeExtensions;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Calendar : ContentView, IDisposable, IEnableLogger
    {
        /// <summary>
        /// Holds the first day of the month InitCalendar last drew, at midnight. NextMonth and
        /// PrevMonth page from it.
        /// </summary>
        private DateTime currentDateLoaded;
        private readonly IDeviceService _deviceService;
        private readonly IPropertyService _propertyService;
        /// <summary>
        /// Set again on every InitCalendar call. It decides which grid column each date falls into.
        /// </summary>
        private          DayOfWeek       _firstDayOfWeek;
        /// <summary>
        /// Half the cell size, using integer division (45 gives 22, 30 gives 15). It becomes the
        /// corner radius of the selected day's button.
        /// </summary>
        private int _radiusCalculationForButton;

        public Calendar()
        {
            InitializeComponent();
            // A main page 400 units wide or narrower gets 30-unit cells; a wider page gets 45-unit
            // cells.
            var d = Application.Current.MainPage.Width;
            FitWidthAndHeightSizesForColumn(d <=400 ? 30: 45);
            _deviceService  = Factory.Resolve<IDeviceService>();
            _propertyService = Factory.Resolve<IPropertyService>();
            // Must come after the two services are resolved, because InitCalendarDays reads the
            // device culture and the week-start setting from them.
            InitCalendarDays();
            buttonToday.Clicked     += ButtonToday_Clicked;
            buttonYesterday.Clicked += ButtonYesterday_Clicked;
        }
        
        /// <summary>
        /// Builds seven equal columns and seven equal rows. The weekday header grid gets the same
        /// column collection as the day grid, so the header letters line up with the day columns.
        /// </summary>
        private void FitWidthAndHeightSizesForColumn(int sizePerItem)
        {
            var columnDef = new ColumnDefinitionCollection();
            var rowsDef = new RowDefinitionCollection();
            for (var i = 0; i <= 6; i++)
            {
                columnDef.Add(new ColumnDefinition
                {
                    Width = sizePerItem
                });
            }
            for (var i = 0; i <= 6; i++)
            {
                rowsDef.Add(new RowDefinition
                {
                    Height = sizePerItem
                });
            }
            gridCalendar.RowDefinitions = rowsDef;
            gridCalendar.ColumnDefinitions = columnDef;
            WeekCalendarGrid.ColumnDefinitions = columnDef;
            _radiusCalculationForButton = sizePerItem /2;
        }

        #region Properties

        #region MainColor

        /// <summary>
        /// A change repaints only the header background. Day buttons read MainColor when
        /// InitCalendar builds them, so the selected day only takes a new color on the next redraw.
        /// </summary>
        public static readonly BindableProperty MainColorProperty = BindableProperty.Create(
            propertyName: nameof(MainColor),
            returnType: typeof(Color),
            declaringType: typeof(Calendar),
            defaultValue: default(Color),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: MainColorChangedDelegate);

        public Color MainColor
        {
            get => (Color)GetValue(MainColorProperty);
            set => SetValue(MainColorProperty, value);
        }
        private static void MainColorChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Calendar)bindable;
            var newColor = (Color)newValue;
            control.gridHeader.BackgroundColor = newColor;
        }

        #endregion MainColor

        #region HeaderTextColor

        /// <summary>
        /// Defaults to white. InitCalendar also uses it as the text color of the selected day's
        /// button.
        /// </summary>
        public static readonly BindableProperty HeaderTextColorProperty = BindableProperty.Create(
            propertyName: nameof(HeaderTextColor),
            returnType: typeof(Color),
            declaringType: typeof(Calendar),
            defaultValue: Color.White,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: HeaderTextColorChangedDelegate);

        public Color HeaderTextColor
        {
            get => (Color)GetValue(HeaderTextColorProperty);
            set => SetValue(HeaderTextColorProperty, value);
        }
        private static void HeaderTextColorChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Calendar)bindable;
            var newColor = (Color)newValue;
            control.labelYear.TextColor = newColor;
            control.labelTitle.TextColor = newColor;
            control.labelDayAndMonth.TextColor = newColor;
        }

        #endregion HeaderTextColor

        #region WeekDayTextColor
        public static readonly BindableProperty WeekDayTextColorProperty = BindableProperty.Create(
            propertyName: nameof(WeekDayTextColor),
            returnType: typeof(Color),
            declaringType: typeof(Calendar),
            defaultValue: Color.DarkGray,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: (b, o, n) => (b as Calendar).WeekDayTextColorChanged((Color)n));

        private void WeekDayTextColorChanged(Color color)
        {
            WeekDay1.TextColor = color;
            WeekDay2.TextColor = color;
            WeekDay3.TextColor = color;
            WeekDay4.TextColor = color;
            WeekDay5.TextColor = color;
            WeekDay6.TextColor = color;
            WeekDay7.TextColor = color;
        }

        public Color WeekDayTextColor
        {
            get => (Color)GetValue(WeekDayTextColorProperty);
            set => SetValue(WeekDayTextColorProperty, value);
        }
        #endregion WeekDayTextColor

        #region SelectedDate

        /// <summary>
        /// TwoWay binding, so taps on days and on Today/Yesterday flow back to the bound source.
        /// Every change rebuilds the grid for the month of the new date.
        /// </summary>
        public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create(
            propertyName: nameof(SelectedDate),
            returnType: typeof(DateTime),
            declaringType: typeof(Calendar),
            defaultValue: DateTime.MinValue,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: SelectedDateChangedDelegate);

        public DateTime SelectedDate
        {
            get => (DateTime)GetValue(SelectedDateProperty);
            set => SetValue(SelectedDateProperty, value);
        }
        private static void SelectedDateChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (Calendar)bindable;
            var newDate = (DateTime)newValue;
            control.InitCalendar(newDate);
        }

        #endregion SelectedDate

        #region SelectDateCommand
        /// <summary>
        /// Has no default value and may be null. Each caller invokes it with the null-conditional
        /// operator.
        /// </summary>
        public static readonly BindableProperty SelectDateCommandProperty = BindableProperty.Create(
            propertyName: nameof(SelectDateCommand),
            returnType: typeof(ICommand),
            declaringType: typeof(Calendar));

        public ICommand SelectDateCommand
        {
            get => (ICommand)GetValue(SelectDateCommandProperty);
            set => SetValue(SelectDateCommandProperty, value);
        }
        #endregion SelectDateCommand

        #region Title

        public static readonly BindableProperty TitleProperty = BindableProperty.Create(
            propertyName: nameof(Title),
            returnType: typeof(string),
            declaringType: typeof(Calendar),
            defaultValue: string.Empty,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: (b,o,n)=> (b as Calendar).ChangeTitle((string)n));

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }
        private void ChangeTitle(string newValue)
        {
            labelTitle.Text = newValue;
        }
        #endregion Title
        
        #region Message

        public static readonly BindableProperty MessageProperty = BindableProperty.Create(
            propertyName: nameof(Message),
            returnType: typeof(string),
            declaringType: typeof(Calendar),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: MessageChangedDelegate);

        public string Message
        {
            get => (string)GetValue(MessageProperty);
            set => SetValue(MessageProperty, value);
        }
        /// <summary>
        /// A null value is ignored, so the label keeps its previous text rather than being cleared.
        /// </summary>
        private static void MessageChangedDelegate(BindableObject bindable, object oldValue,
            object newValue)
        {
            if (newValue == null) {
                return;
            }

            var control = (Calendar)bindable;
            control.LabelMessage.Text =newValue.ToString();
        }
        #endregion Message
        
        #endregion Properties
        
        #region Methods

        /// <summary>
        /// Takes the start of the current week from the property service's week-start setting. Each
        /// header label gets the first letter of that day's abbreviated name in the device culture,
        /// uppercased. For example, with a Monday start in English, "Mon" becomes "M".
        /// </summary>
        private void InitCalendarDays()
        {
            var defaultDeviceCulture = _deviceService.GetDeviceCulture();
            var startOfWeek = DateTime.Now.StartOfWeek(_propertyService.DayOfWeekFormat());
            const string dayPattern = "ddd";

            WeekDay1.Text = startOfWeek.ToString(dayPattern, defaultDeviceCulture).ToUpper()[0].ToString();
            WeekDay2.Text = startOfWeek.AddDays(1).ToString(dayPattern, defaultDeviceCulture).ToUpper()[0].ToString();
            WeekDay3.Text = startOfWeek.AddDays(2).ToString(dayPattern, defaultDeviceCulture).ToUpper()[0].ToString();
            WeekDay4.Text = startOfWeek.AddDays(3).ToString(dayPattern, defaultDeviceCulture).ToUpper()[0].ToString();
            WeekDay5.Text = startOfWeek.AddDays(4).ToString(dayPattern, defaultDeviceCulture).ToUpper()[0].ToString();
            WeekDay6.Text = startOfWeek.AddDays(5).ToString(dayPattern, defaultDeviceCulture).ToUpper()[0].ToString();
            WeekDay7.Text = startOfWeek.AddDays(6).ToString(dayPattern, defaultDeviceCulture).ToUpper()[0].ToString();
        }

        /// <summary>
        /// Redraws the grid for the month containing the given date. It relies on SelectedDate for
        /// highlighting, and on MainColor and HeaderTextColor for the selected day's look.
        /// </summary>
        private void InitCalendar(DateTime date)
        {
            labelYear.Text  = date.Year.ToString();
            // Formatted with the current thread culture, not the device culture used for the
            // weekday initials.
            labelMonth.Text = date.ToString("MMMM");
            // Uses SelectedDate rather than the given date, so paging months leaves this label on
            // the selected day.
            labelDayAndMonth.Text = SelectedDate.ToString("ddd, MMM d");

            _firstDayOfWeek = GetDayOfWeekForProperty();

            // Old day buttons must go first; otherwise the new buttons would be stacked on top of
            // them.
            RemoveCalendar();

            const DateTimeKind timeKind = DateTimeKind.Unspecified;
            // Midnight with no time part. Together with the AddDays steps below, it keeps each
            // generated date comparable by value to SelectedDate.
            var                dateAux  = new DateTime(date.Year, date.Month, 1,0,0,0,timeKind);

            currentDateLoaded = dateAux;

            var (dateStart, dateEnd) = CalculateDateRange(dateAux);

            // Example: March 2024 with a Monday start. March 1 is a Friday, so the range starts on
            // Feb 26. March 31 is a Sunday, so it ends there. That gives 35 days, or five rows.
            var days      = (dateEnd - dateStart).Days + 1;

            dateAux = dateStart;

            // The range starts on a week start and ends on a week end, so the count is a multiple
            // of 7. v / 7 therefore gives the row of each date.
            for (var v = 0; v < days; v++)
            {
                var btn = new CalendarItem
                {
                    Text = dateAux.Day.ToString(),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = TextColorIsTodayHighlighted(dateAux),
                    HeightRequest = 44,
                    WidthRequest = 44,
                    Day = dateAux.Day,
                    Month = dateAux.Month,
                    Year = dateAux.Year,
                    FontSize = FontSizeCell,    
                    AutomationId=$"{dateAux.Month}_{dateAux.Day}"
                };
                
                // Days from the neighbouring months are greyed and are never given the selected
                // style, even if they equal SelectedDate.
                if (date.Month != dateAux.Month)
                {
                    btn.TextColor = Color.Silver;
                }
                else if (SelectedDate.Equals(dateAux))
                {
                    btn.HeightRequest = 44;
                    btn.WidthRequest = 44;
                    btn.BorderWidth = 1;
                    btn.BorderColor = MainColor;
                    btn.CornerRadius = _radiusCalculationForButton;
                    btn.BackgroundColor = MainColor;
                    btn.TextColor = HeaderTextColor;
                }

                // Every rebuild subscribes fresh buttons. The old ones are dropped by
                // RemoveCalendar.
                btn.Clicked += Button_Clicked;

                gridCalendar.Children.Add(btn, DateTimeExtensions.DayOfWeek(dateAux, _firstDayOfWeek), v / 7);

                dateAux = dateAux.AddDays(1);
            }
        }

        /// <summary>
        /// Compares short date strings, so the time of day is ignored. Today gets Colors.DarkGray
        /// and every other date gets black; out-of-month days are then overridden to silver.
        /// </summary>
        private Color TextColorIsTodayHighlighted(DateTime dateAux)
        {
            return dateAux.ToShortDateString() == DateTime.Now.ToShortDateString() ? 
                Colors.DarkGray : Color.Black;
        }
        
        private (DateTime dateStart, DateTime dateEnd) CalculateDateRange(DateTime firstDateOfMonth)
        {
            return (CalculateFirstDateInCalendar(firstDateOfMonth), CalculateLastDateInCalendar(firstDateOfMonth));
        }

        /// <summary>
        /// Steps back from the 1st until it reaches the configured week start, which takes at most
        /// six steps.
        /// </summary>
        private DateTime CalculateFirstDateInCalendar(DateTime dateTime)
        {
            var dateStart = new DateTime(dateTime.Year, dateTime.Month, 1);
            var dayOfWeekForProperty = GetDayOfWeekForProperty();
            var dateCalendar = dateStart;

            while (true)
            {
                if (dateCalendar.DayOfWeek == dayOfWeekForProperty)
                {
                    return dateCalendar;
                }
                dateCalendar = dateCalendar.AddDays(-1);
            }
        }

        /// <summary>
        /// Steps forward from the last day of the month until it reaches the week's end: Saturday
        /// for a Sunday start, Sunday otherwise. This takes at most six steps.
        /// </summary>
        private DateTime CalculateLastDateInCalendar(DateTime dateTime)
        {
            var dateStart = new DateTime(dateTime.Year, dateTime.Month, DateTime.DaysInMonth(dateTime.Year, dateTime.Month));
            var dayOfWeekForPropertyInverse = GetDayOfWeekForPropertyInverse();
            var dateCalendar = dateStart;

            while (true)
            {
                if (dateCalendar.DayOfWeek == dayOfWeekForPropertyInverse)
                {
                    return dateCalendar;
                }
                dateCalendar = dateCalendar.AddDays(1);
            }
        }
        
        private DayOfWeek GetDayOfWeekForProperty()
        {
            // Only an exact, case-sensitive "SUNDAY" selects a Sunday start. Any other value means
            // Monday.
            return _propertyService.DayOfWeekFormatString() == @"SUNDAY"
                ? DayOfWeek.Sunday
                : DayOfWeek.Monday;
        }
        
        private DayOfWeek GetDayOfWeekForPropertyInverse()
        {
            return _propertyService.DayOfWeekFormatString() == @"SUNDAY"
                ? DayOfWeek.Saturday
                : DayOfWeek.Sunday;
        }

        #region FontSizeCell
        /// <summary>
        /// Read only when InitCalendar creates buttons, with no change handler. Changing it leaves
        /// existing buttons unchanged until the next redraw.
        /// </summary>
        public static readonly BindableProperty FontSizeCellProperty =
            BindableProperty.Create(
                nameof(FontSizeCell),
                typeof(double),
                typeof(Calendar),
                20.0);

        public double FontSizeCell
        {
            get => (double)GetValue(FontSizeCellProperty);
            set => SetValue(FontSizeCellProperty, value);
        }
        #endregion FontSizeCell
        
        #region FontSizeHeader
        public static readonly BindableProperty FontSizeHeaderProperty =
            BindableProperty.Create(
                nameof(FontSizeHeader),
                typeof(double),
                typeof(Calendar),
                20.0);

        public double FontSizeHeader
        {
            get => (double)GetValue(FontSizeHeaderProperty);
            set => SetValue(FontSizeHeaderProperty, value);
        }
        #endregion FontSizeHeader

        private void RemoveCalendar()
        {
            // Removes only CalendarItem children, so any other children of the grid stay in place.
            if (gridCalendar != null)
                gridCalendar.RemoveAllChildrenOf<CalendarItem>();
        }
        
        #endregion Methods
        
        #region EventProperties

        /// <summary>
        /// currentDateLoaded is always the 1st of a month, so AddMonths never has to clamp the day.
        /// SelectedDate is unchanged, so it stays highlighted only if it falls in the newly shown
        /// month.
        /// </summary>
        private void NextMonth(object sender, EventArgs e)
        {
            InitCalendar(currentDateLoaded.AddMonths(1));
        }

        private void PrevMonth(object sender, EventArgs e)
        {
            InitCalendar(currentDateLoaded.AddMonths(-1));
        }

        /// <summary>
        /// The date is rebuilt at midnight from the button's stored parts, so InitCalendar's
        /// equality check highlights it after the redraw. Setting SelectedDate redraws the grid
        /// before the command receives the new date.
        /// </summary>
        private void Button_Clicked(object sender, EventArgs e)
        {
            var button = (CalendarItem)sender;
            var dateAux = new DateTime(button.Year, button.Month, button.Day);
            this.Log().Debug($"dateAux: {dateAux}");
            SelectedDate = dateAux;
            this.Log().Debug($"SelectedDate: {SelectedDate}");
            
            SelectDateCommand?.Execute(SelectedDate);
        }

        private void ButtonToday_Clicked(object sender, EventArgs e)
        {
            // DateTime.Today is midnight, matching the dates generated for the grid.
            SelectedDate = DateTime.Today;
            SelectDateCommand?.Execute(SelectedDate);
        }

        private void ButtonYesterday_Clicked(object sender, EventArgs e)
        {
            SelectedDate = DateTime.Today.AddDays(-1);
            SelectDateCommand?.Execute(SelectedDate);
        }
        
        /// <summary>
        /// Detaches the Today and Yesterday handlers and removes the day buttons. Those buttons are
        /// the only other subscribers of this control's handlers.
        /// </summary>
        public void Dispose()
        {
            if (buttonToday != null)
                buttonToday.Clicked -= ButtonToday_Clicked;
            if (buttonYesterday != null)
                buttonYesterday.Clicked -= ButtonYesterday_Clicked;
            
            RemoveCalendar();
        }
        
        #endregion EventProperties
    }
}
