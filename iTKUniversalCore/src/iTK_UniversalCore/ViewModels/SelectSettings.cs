/*
 * Holds the settings for a value-picking keyboard: a time format string, a label, the keyboard
 * instance and an async callback that receives the chosen decimal. The base constructor is
 * internal, so only types in this assembly can derive from it.
 */
using iTimeKeep.Client.ViewModels;
using System.Threading.Tasks;

namespace iTK_UniversalCore.ViewModels
{
    public abstract class SelectBaseSettings
    {
        internal SelectBaseSettings()
        {

        }

        public string TimeFormat { get; set; }

        public abstract string KeyboardLabel { get; set; }
        public delegate Task SelectedHandler(decimal selectedValue);
        public abstract SelectedHandler CallWhenSelected { get; set; }
        public abstract KeyboardManager Keyboard { get; set; }
    }

    public class SelectDecimalSettings : SelectBaseSettings
    {
        internal SelectDecimalSettings()
        {

        }

        public override string KeyboardLabel { get; set; }
        public override SelectedHandler CallWhenSelected { get; set; }
        public override KeyboardManager Keyboard { get; set; }
    }

    public class SelectHHMMSettings : SelectBaseSettings
    {

        public override string KeyboardLabel { get; set; }
        public override SelectedHandler CallWhenSelected { get; set; }
        public override KeyboardManager Keyboard { get; set; }
    }
}
