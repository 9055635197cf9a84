/*
 * Translates the entries of a ListBox that is filled by hand rather than bound. LanguageItems
 * lists each item's current text under a key built from its position. Change rewrites the whole
 * item list with the strings returned by MultiLanguageManager.GetText. A list box has no children
 * here, so Controls returns null.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{

    internal class MultilingualListBox : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            ListBox MultilingualListBox = (ListBox)control;
            // With a DataSource the items come from the bound data, so neither Change nor
            // LanguageItems touches them.
            if (MultilingualListBox.DataSource == null && MultilingualListBox.Items != null)
            {
                string[] s = new string[MultilingualListBox.Items.Count];
                int i = 0;
                foreach (var item in MultilingualListBox.Items)
                {
                    s[i++] = MultiLanguageManager.GetText(item?.ToString());
                }
                // The rebuilt list holds strings, not the original item objects, in the same
                // order.
                MultilingualListBox.Items.Clear();
                MultilingualListBox.Items.AddRange(s);
            }
        }

        public object[] Controls(object control, string baseName)
        {
            return null;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            ListBox MultilingualListBox = (ListBox)control;
            var result = new List<LanguageItem>();
            if (MultilingualListBox.DataSource == null && MultilingualListBox.Items != null)
            {
                int i = 0;
                foreach (var item in MultilingualListBox.Items)
                {
                    // With baseName Main and a box named lstColors, the third item is keyed
                    // Main.lstColors.Items2.
                    result.Add(new LanguageItem(string.Format("{0}.{1}.Items{2}", baseName, MultilingualListBox.Name, i++), item?.ToString()));
                }
            }
            return result;
        }

        public string Name(object control)
        {
            ListBox MultilingualListBox = (ListBox)control;
            return MultilingualListBox.Name;
        }

        public bool ExtendBaseName() => false;
    }
}
