/*
 * Gives each observable object a Key, set at construction to a new upper-case GUID string.
 */
namespace iTK_UniversalCore.Fluid
{
    using System;

    public class FluidBase : ObservableObject
    {
        public string Key { get; set; }

        public FluidBase()
        {
            this.Key = Guid.NewGuid().ToString().ToUpper();
        }
    }
}
