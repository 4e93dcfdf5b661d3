/*
 * Spins the attached view one full turn, 0 to 360 degrees in 250 ms, each time EnableAnimation
 * changes to true.
 */
using Xamarin.Forms;

namespace iTimeKeep
{
    public class RotatingAnimationBehavior : BehaviorBase<View>
    {
        public static readonly BindableProperty EnableAnimationProperty = BindableProperty.Create("EnableAnimation", typeof(bool), typeof(RotatingAnimationBehavior), false, propertyChanged: (b, o, n) => (b as RotatingAnimationBehavior).UpdateEnable((bool)n));

        private View _bindableView;

        public bool EnableAnimation
        {
            get => (bool) GetValue(EnableAnimationProperty);
            set => SetValue(EnableAnimationProperty, value);
        }

        void UpdateEnable(bool newValue)
        {
            // The property callback fires only when the value changes, so replaying the spin needs
            // EnableAnimation set back to false first.
            if (!newValue)
                return;

            if (_bindableView == null)
                return;

            _bindableView.Rotation = 0;
            _bindableView.RotateTo(360, 250);
        }

        protected override void OnAttachedTo(View bindable)
        {
            // Stored before the base call, because that call copies the binding context and may
            // set EnableAnimation through a binding, which runs UpdateEnable.
            _bindableView = bindable;
            base.OnAttachedTo(bindable);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            _bindableView = null;
            base.OnDetachingFrom(bindable);
        }
    }
}
