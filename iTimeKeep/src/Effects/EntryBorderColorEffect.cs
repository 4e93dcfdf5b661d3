/*
 * Declares a routing effect found by the name iTimeKeep.Effects.EntryBorderColorEffect, and
 * Preserve keeps its members through linking.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace iTimeKeep.Effects
{
    [Preserve(AllMembers = true)]
    public class EntryBorderColorEffect : RoutingEffect
    {
        public EntryBorderColorEffect() : base($"{nameof(iTimeKeep)}.{nameof(Effects)}.{nameof(EntryBorderColorEffect)}")
        {}
    }
}
