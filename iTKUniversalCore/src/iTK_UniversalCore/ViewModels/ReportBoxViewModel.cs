/*
 * Holds the bindable data for one report box: a title, a value with its text, an indicator text
 * and a percentage. Each of these goes through SetValue, while Type, IsClickable and isHourValue
 * are plain auto-properties.
 */
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;
using System;


namespace iTK_UniversalCore.ViewModels
{
    public class ReportBoxViewModel : TimeKeepViewModelSimplified
    {
        private string _Title;
        private string _valueText;
        private decimal _value;
        private string _IndicatorText;
        private decimal _Percentage;

        /// <summary>
        /// Type is required at construction but can still be replaced through its public setter.
        /// </summary>
        public ReportBoxViewModel(BoxViewModelType type)
        {
            this.Type = type;
        }

        public BoxViewModelType Type { get; set; }

        public string Title
        {
            get { return _Title; }
            set { SetValue(ref _Title, value); }
        }

        public string ValueText
        {
            get { return _valueText; }
            set { SetValue(ref _valueText, value); }
        }

        public decimal Value
        {
            get { return _value; }
            set { SetValue(ref _value, value); }
        }

        public string IndicatorText
        {
            get { return _IndicatorText; }
            set { SetValue(ref _IndicatorText, value); }
        }

        public decimal Percentage
        {
            get { return _Percentage; }
            set { SetValue(ref _Percentage, value); }
        }

        /// <summary>
        /// Unlike the properties above, these two are not set through SetValue.
        /// </summary>
        public bool IsClickable { get; set; }
        public bool isHourValue { get; set; }
    }
}
