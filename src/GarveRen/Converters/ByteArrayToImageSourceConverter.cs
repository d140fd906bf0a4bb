/*
 * One-way binding converter from a byte array to an ImageSource; a null or non-byte-array value
 * yields null rather than throwing.
 */
using System;
using System.Globalization;
using System.IO;

using Xamarin.Forms;

namespace GarveRen.Converters
{
    public class ByteArrayToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value == null)
                    return null;

                byte[] imageAsBytes = (byte[])value;
                // Each image load calls this factory and gets a fresh stream over the same bytes.
                return ImageSource.FromStream(() => new MemoryStream(imageAsBytes));
            }
            catch
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way binding is supported.
            throw new NotSupportedException();
        }
    }
}
