/*
 * Pairs a display literal with its integer value for one nudge option; both are set only in the
 * constructor.
 */
namespace iTK_UniversalCore.ViewModels
{
    public class NudgeValue
    {
        public NudgeValue(string literal, int value)
        {
            Value = value;
            Literal = literal;
        }

        public int Value { get; private set; }
        public string Literal { get; private set; }
    }
}
