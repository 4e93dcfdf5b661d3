/*
 * Builds the reduced PIN view from XAML; on an iPad it starts a 750 ms timer, and on other devices
 * it shows the content at once.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using iTimeKeep.Effects;
using Sharpnado.Shades;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserPinPageContentReduced : ContentView
	{
		public UserPinPageContentReduced()
		{
			InitializeComponent();

            // Allow time for the PIN page to advance
            if (OSAppInfo.IsiPad)
            {
                // Wait for the page animation to finish
                const int timeToWaitMs = 750;
                // System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread.
                var timerPinPage = new System.Timers.Timer(timeToWaitMs);
                timerPinPage.Elapsed += TimerPinPage_Elapsed;
                timerPinPage.Start();
            }
            else
            {
                // Devices other than the iPad skip the wait.
                Content.IsVisible = true;
            }
        }

        #region private methods
        /// <summary>
        /// Disposing the sender stops the timer after its first tick, since AutoReset defaults to
        /// true.
        /// </summary>
        private void TimerPinPage_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            (sender as System.Timers.Timer).Dispose();
        }
        #endregion
    }
}
