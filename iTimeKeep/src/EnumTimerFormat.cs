/*
 * Two timer display styles to choose from: digital or analog.
 */
namespace iTimeKeep
{
    public enum EnumTimerFormat
    {
        Digital,
        Analog
    }
}
