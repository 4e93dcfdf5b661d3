using System;
using Xamarin.Forms;

namespace iTimeKeep
{
    /// <summary>
    /// Creates a bindable property of TOwner whose changes call back into the owner.
    /// </summary>
    internal static class Prop
    {
        public static BindableProperty Of<TOwner, T>(string name, T defaultValue = default(T), Action<TOwner> changed = null,
            BindingMode mode = BindingMode.OneWay) where TOwner : BindableObject =>
            BindableProperty.Create(name, typeof(T), typeof(TOwner), defaultValue, mode,
                propertyChanged: changed == null ? null : (BindableProperty.BindingPropertyChangedDelegate)((b, o, n) => changed((TOwner)b)));
    }
}
