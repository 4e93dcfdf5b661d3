/*
 * Declares a service that supplies a custom SkiaSharp typeface.
 */
using SkiaSharp;

namespace iTimeKeep.Charts {
    public interface ISkiaService {
        SKTypeface GetCustomTypeface();
    }
}
