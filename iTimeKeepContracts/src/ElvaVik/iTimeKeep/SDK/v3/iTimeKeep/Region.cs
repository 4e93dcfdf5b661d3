/*
 * Six named values with no explicit numbers, so US is 0 and Australia is 5.
 */
namespace ElvaVik.iTimeKeep.SDK.v3.iTimeKeep
{
    public enum Region
    {
        US,
        UK,
        Europe,
        Canada,
        APA,
        Australia
    }
}
