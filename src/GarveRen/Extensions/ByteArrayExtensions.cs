/*
 * Extension that gives a byte array a MemoryStream view for stream-based APIs.
 */
using System.IO;

namespace GarveRen.Extensions
{
    public static class ByteArrayExtensions
    {
        public static MemoryStream AsMemoryStream(this byte[] bytes)
        {
            return new MemoryStream(bytes);
        }
    }
}
