/*
 * Base for dialog content descriptions: Name identifies the kind of option, and HasFrame defaults
 * to true.
 */
namespace iTK_UniversalCore.ViewModels
{
    public abstract class DialogViewOption : ObservableObject
    {
        public abstract string Name { get; }
        public string Title { get; set; }
        public bool VisibleClose { get; set; }
        public bool HasFrame { get; set; } = true;
    }
}
