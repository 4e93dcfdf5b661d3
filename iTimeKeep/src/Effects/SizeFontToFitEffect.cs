/*
 * Declares a routing effect resolved as iTimeKeep.Effects.SizeFontToFitEffect, and Preserve keeps
 * its members through linking.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace iTimeKeep.Effects
{
    [Preserve(AllMembers = true)]
    public class SizeFontToFitEffect : RoutingEffect
    {
        public SizeFontToFitEffect() : base($"{nameof(iTimeKeep)}.{nameof(Effects)}.{nameof(SizeFontToFitEffect)}")
        { }
    }
}
