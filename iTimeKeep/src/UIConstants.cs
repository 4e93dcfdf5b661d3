/*
 * Exposes app-wide font sizes and named colors as static members, most read once from the current
 * application's resource dictionary when each class is initialized. Both classes need
 * Application.Current and its resources in place before any member is first touched. Values copied
 * into fields then stay fixed even if the resources change later.
 */
using Xamarin.Essentials;
using Xamarin.Forms;

namespace iTimeKeep
{
    public static class FontSizes
    {
        /// <summary>
        /// Read during type initialization, so Application.Current must already hold the resources
        /// by then. It is a mutable field, but the three sizes copied from it below keep the value
        /// it had at that moment, because field initializers run in textual order and an int is
        /// copied.
        /// </summary>
        public static int Body = Application.Current.Resources.GetFont("Body1");
        public static int Description = Body;
        public static int Matter = Body;
        /// <summary>
        /// Unlike the other sizes, this is readonly and comes from the platform selector rather
        /// than the resources, so it is fixed for the life of the process.
        /// </summary>
        public static readonly int Timer = DeviceEx.OnPlatform(18, 20, 14);
        public static int NotificationCenter = Body;
    }

    public static class Colors
    {
        /// <summary>
        /// An expression-bodied property, so it looks the resource up on every access and reflects
        /// later changes. Every other color here is a field captured once.
        /// </summary>
        public static Color PrimaryAccentColor => Application.Current.Resources.Get<Color>("PrimaryAccentColor");
        public static Color SecondaryAccentColor = Application.Current.Resources.Get<Color>("SecondaryAccentColor");

        public static Color BackColor = Application.Current.Resources.Get<Color>("BackColor");
        public static Color ForeColor = Application.Current.Resources.Get<Color>("ForeColor");
        public static Color ForeColorMedium = Application.Current.Resources.Get<Color>("ForeColorMedium");
        public static Color DarkGray = Application.Current.Resources.Get<Color>("DarkGray");
        public static Color Gray = Application.Current.Resources.Get<Color>("Gray");
        public static Color MediumGray = Application.Current.Resources.Get<Color>("MediumGray");
        public static Color LightGray = Application.Current.Resources.Get<Color>("LightGray");

        public static Color PrimaryErrorColor = Application.Current.Resources.Get<Color>("PrimaryErrorColor");
        public static Color SecondaryErrorColor = Application.Current.Resources.Get<Color>("SecondaryErrorColor");
        public static Color PrimaryErrorColorMedium = Application.Current.Resources.Get<Color>("PrimaryErrorColorMedium");

        public static Color PrimaryWarningColor = Application.Current.Resources.Get<Color>("PrimaryWarningColor");
        public static Color SecondaryWarningColor = Application.Current.Resources.Get<Color>("SecondaryWarningColor");

        public static Color PrimarySuccessColor = Application.Current.Resources.Get<Color>("PrimarySuccessColor");
        public static Color SecondarySuccessColor = Application.Current.Resources.Get<Color>("SecondarySuccessColor");

        public static Color MonthToDateColor = Application.Current.Resources.Get<Color>("MonthToDateColor");
        public static Color BillableColor = Application.Current.Resources.Get<Color>("BillableColor");
        public static Color NonBillableColor = Application.Current.Resources.Get<Color>("NonBillableColor");
        public static Color DraftColor = Application.Current.Resources.Get<Color>("DraftColor");
        public static Color ReleasedColor = Application.Current.Resources.Get<Color>("ReleasedColor");
        public static Color ErrorsColor = Application.Current.Resources.Get<Color>("ErrorsColor");
        public static Color UnReleasedColor = Application.Current.Resources.Get<Color>("UnReleasedColor");
        public static Color GoalColor = Application.Current.Resources.Get<Color>("GoalColor");
        public static Color MissingColor = Application.Current.Resources.Get<Color>("MissingColor");
        public static Color UnSubmittedColor = Application.Current.Resources.Get<Color>("UnSubmittedColor");
    }
}
