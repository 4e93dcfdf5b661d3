/*
 * Bitmap scaling modes, where AspectFit and AspectFill share the values of Uniform and
 * UniformToFill.
 */
namespace iTimeKeep
{
    public enum BitmapStretch
    {
        None,
        Fill,
        Uniform,
        UniformToFill,
        AspectFit = Uniform,
        AspectFill = UniformToFill,
    }
}
