/*
 * Fills a picker with each dictionary key as display text; the values are ignored and existing
 * items are kept.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Alvoro.Helpers
{
    public static class PickerHelper
    {
        public static void AddItemsToPicker(Picker picker, Dictionary<string, short> dictionary)
        {
            foreach (var text in dictionary.Keys)
            {
                picker.Items.Add(text);
            }
        }
    }
}
