/*
 * A text span given by begin and end character offsets, plus the text itself.
 */
namespace iTimeKeepContracts.v3.Recommend
{
    public class TextLocator
    {
        public int CharacterOffsetBegin { get; set; }
        public int CharacterOffsetEnd { get; set; }
        public string Text { get; set; }
    }
}
