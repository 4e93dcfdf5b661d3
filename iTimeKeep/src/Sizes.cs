/*
 * Fixed heading sizes H1 to H5, decreasing from 30 down to 14.
 */
namespace iTimeKeep
{
    public static class  Sizes
    {
        public const double H1 = 30;
        public const double H2 = 24;
        public const double H3 = 20;
        public const double H4 = 15;
        public const double H5 = 14;
    }
}
