/*
 * Plain pairing of a key with display text, with no behavior.
 */
namespace iTimeKeep.Client.Services
{
    public class ShortCut
    {
        public string Key { get; set; }
        public string Text { get; set; }
    }
}
