using Xamarin.Forms;

namespace iTimeKeep
{
    /// <summary>
    /// Only carries an elevation value (default 4); this class draws no shadow itself.
    /// </summary>
    public class MaterialButton : Button
    {
        public MaterialButton()
        {
        }

        /// <summary>
        /// Provides material Elevation / Shadow / Drop
        /// </summary>
        public static readonly BindableProperty ElevationProperty = BindableProperty.Create("Elevation", typeof(float), typeof(MaterialButton), 4f);

        /// <summary>
        /// Elevation of shadow (larger more shadow. 0 = no shadow effect. requires material design)
        /// https://material.io/guidelines/material-design/elevation-shadows.html
        /// </summary>
        public float Elevation
        {
            get { return (float)GetValue(ElevationProperty); }
            set { SetValue(ElevationProperty, value); }
        }
    }
}
