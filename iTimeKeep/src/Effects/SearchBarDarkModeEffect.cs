/*
 * Declares a routing effect looked up as iTimeKeep.Effects.SearchBarDarkModeEffect, and Preserve
 * keeps its members from linker removal.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace iTimeKeep.Effects
{
    [Preserve(AllMembers = true)]
    public class SearchBarDarkModeEffect : RoutingEffect
    {
        public SearchBarDarkModeEffect() : base($"{nameof(iTimeKeep)}.{nameof(Effects)}.{nameof(SearchBarDarkModeEffect)}")
        { }
    }
}
