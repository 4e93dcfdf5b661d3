/*
 * Declares a view that holds a nullable time and a cancelled flag as bindable properties, and lets
 * callers raise the DateCompleted event through RaiseCompleted.
 */
namespace iTimeKeep.Pages.Controls
{
    using System;
    using Xamarin.Forms;

    public class NullableTimePicker : View
    {
        public event EventHandler<EventArgs> DateCompleted;

        public static readonly BindableProperty UserCancelledProperty = BindableProperty.Create(
			propertyName: nameof(UserCancelled),
			returnType: typeof(bool),
			declaringType: typeof(NullableTimePicker),
			defaultValue: false,
			defaultBindingMode: BindingMode.OneWay);

		public bool UserCancelled
		{
			get { return (bool)GetValue(UserCancelledProperty); }
		    set { SetValue(UserCancelledProperty, value); }
		}

		/// <summary>
		/// The default is null, so Time reads as having no value until something sets it.
		/// </summary>
		public static readonly BindableProperty TimeProperty = BindableProperty.Create(
			propertyName: nameof(Time),
			returnType: typeof(DateTime?),
			declaringType: typeof(NullableTimePicker),
			defaultValue: null,
			defaultBindingMode: BindingMode.OneWay);

        public DateTime? Time
		{
			get { return (DateTime?)GetValue(TimeProperty); }
		    set { SetValue(TimeProperty, value); }
		}

        public void RaiseCompleted()
        {
            // If nothing has subscribed, the null-conditional call does nothing.
            DateCompleted?.Invoke(this, EventArgs.Empty);
        }
    }
}
