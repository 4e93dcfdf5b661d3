/*
 * Reads a stream into bytes and encodes bytes or a stream as single-line Base64, returning an
 * empty string for null input.
 */
using System;
using System.IO;

namespace iTimeKeep.Client
{
    public static class StreamExtensions
    {
        public static byte[] ToByteArray(this Stream input)
        {
            using (var output = new MemoryStream())
            {
                // Copies from the stream's current position to its end, so a stream that has
                // already been read gives fewer bytes or none.
                input.CopyTo(output);

                return output.ToArray();
            }
        }

        public static string ToBase64String(this Stream input)
        {
            return input?.ToByteArray().ToBase64String() ?? string.Empty;
        }

        public static string ToBase64String(this byte[] byteArray)
        {
            return byteArray != null ? Convert.ToBase64String(byteArray, Base64FormattingOptions.None) : string.Empty;
        }
    }
}
