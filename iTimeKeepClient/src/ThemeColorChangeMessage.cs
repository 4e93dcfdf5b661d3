/*
 * Carries the newly selected theme name to message subscribers.
 */
namespace iTimeKeep.Client
{
    public class ThemeColorChangeMessage
    {
        public ThemeColorChangeMessage(string newTheme)
        {
            NewTheme = newTheme;
        }

        public string NewTheme { get; }
    }
}
