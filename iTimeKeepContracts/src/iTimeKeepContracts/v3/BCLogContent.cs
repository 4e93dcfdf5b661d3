/*
 * Carries raw log bytes plus the content type and encoding name needed to read them.
 */
namespace iTimeKeepContracts.v3
{
    public class BCLogContent : iTimeKeepBase
    {
        public byte[] LogContent { get; set; }
        public string ContentType { get; set; }
        public string EncodingName { get; set; }
    }
}
