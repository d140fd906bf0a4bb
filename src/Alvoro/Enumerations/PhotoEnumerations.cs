/*
 * Where a photo comes from; Gallery is zero and so the default.
 */
namespace Alvoro.Enumerations
{
    public static class PhotoEnumerations
    {
        public enum PhotoSource
        {
            Gallery = 0,
            Camera = 1
        }
    }
}
