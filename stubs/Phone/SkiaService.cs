// Stands in for the phone's chart typeface (not available here): the default SkiaSharp typeface.
using iTimeKeep.Charts;
using SkiaSharp;

namespace iTimeKeep.PhoneStandIn
{
    public class SkiaService : ISkiaService
    {
        public SKTypeface GetCustomTypeface() => SKTypeface.Default;
    }
}
