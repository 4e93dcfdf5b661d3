using System.Threading.Tasks;

namespace iTK_UniversalCore.ViewModels
{
    /// <summary>
    /// The first screen of every start: once shown it runs the navigation queue, whose items decide
    /// where the app goes next (sign-in, PIN, subscription, home).
    /// </summary>
    public class SplashViewModel : ViewModelBase
    {
        public SplashViewModel() : base("Splash")
        {
        }

        protected override async Task OnViewLoaded()
        {
            await base.OnViewLoaded();
            await Navigation.NavigateNext();
        }
    }
}
