/*
 * Holds colors as six-digit "#RRGGBB" hex strings with no alpha channel, left for callers to
 * parse; letter case varies, since HexRed is lowercase.
 */
namespace iTimeKeep.Client
{
    public static class HexColors
    {
        public const string HexOrange       = "#F16921";
        public const string HexGreen        = "#71AF3A";
        public const string HexDarkGreen    = "#166D33";
        public const string HexBlue         = "#0090AF";
        public const string HexCalendarBlue = "#88D2E3";
        public const string HexRed          = "#e74c3c";
        public const string HexLightGray    = "#EAE9E2";
        public const string HexDarkGray     = "#777777";
    }
}
