using System.Threading.Tasks;

namespace iTimeKeep.Client.Services
{
    public interface IThemeService
    {
        /// <summary>
        /// The theme is passed by name as a string, not as a typed value.
        /// </summary>
        Task ChangeTheme(string theme);
        /// <summary>
        /// Inspects persisted data to see if theme has been saved.
        /// Load if found. No nothing if not found.
        /// </summary>
        Task LoadInitialTheme();
    }
}
