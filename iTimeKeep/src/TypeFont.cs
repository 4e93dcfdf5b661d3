/*
 * Three Barlow font weights to select from: light, regular or medium.
 */
namespace iTimeKeep
{
    public enum TypeFont
    {
        BarlowLight,
        BarlowRegular,
        BarlowMedium
    }
}
