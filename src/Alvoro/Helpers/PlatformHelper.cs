/*
 * Returns the small image name on phones and the large one on every other device idiom.
 */
using Xamarin.Forms;

namespace Alvoro.Helpers
{
    public static class PlatformHelper
    {
        public static string IdiomImage(string smallImage, string largeImage)
        {
            if (Device.Idiom == TargetIdiom.Phone)
                return smallImage;

            return largeImage;
        }
    }
}
