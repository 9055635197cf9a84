/*
 * Treats a MenuStrip as a container for its top-level items: it translates no text and returns no
 * keys of its own, and Controls copies Items in order into a new array. Name is the strip's Name.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{

    internal class MultilingualMenuStrip : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            var MultilingualMenuStrip = (MenuStrip)control;
        }

        public object[] Controls(object control, string baseName)
        {
            var MultilingualMenuStrip = (MenuStrip)control;
            // Only top-level items are copied; the entries in each item's drop-down are not part
            // of Items.
            var result = new object[MultilingualMenuStrip.Items.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = MultilingualMenuStrip.Items[i];
            }
            return result;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var MultilingualMenuStrip = (MenuStrip)control;
            return null;
        }

        public string Name(object control)
        {
            var MultilingualMenuStrip = (MenuStrip)control;
            return MultilingualMenuStrip.Name;
        }

        public bool ExtendBaseName() => false;
    }
}
