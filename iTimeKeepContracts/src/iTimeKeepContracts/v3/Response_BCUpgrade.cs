/*
 * Carries one named component's zip content as raw bytes, with its content type and encoding name.
 */
namespace iTimeKeepContracts.v3
{
    public class Response_BCUpgrade : iTimeKeepBase
    {
        public byte[] ZipData { get; set; }
        public string ContentType { get; set; }
        public string EncodingName { get; set; }

        public string ComponentName { get; set; }
    }
}
