/*
 * Translates the entries of a ComboBox that holds its own item list rather than a bound one.
 * LanguageItems lists each item's current text under a key built from its position. Change swaps
 * every item for the string MultiLanguageManager.GetText returns for it. A combo box has no child
 * objects here, so Controls returns null.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{

    internal class MultilingualComboBox : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            ComboBox MultilingualComboBox = (ComboBox)control;
            // A bound combo box (DataSource set) takes its items from the source, so only a
            // hand-filled list is rewritten.
            if (MultilingualComboBox.DataSource == null && MultilingualComboBox.Items != null)
            {
                string[] s = new string[MultilingualComboBox.Items.Count];
                int i = 0;
                foreach (var item in MultilingualComboBox.Items)
                {
                    s[i++] = MultiLanguageManager.GetText(item?.ToString());
                }
                // Clearing and refilling replaces each original item object with a plain string,
                // in the same order.
                MultilingualComboBox.Items.Clear();
                MultilingualComboBox.Items.AddRange(s);
            }
        }

        public object[] Controls(object control, string baseName)
        {
            return null;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            ComboBox MultilingualComboBox = (ComboBox)control;
            var result = new List<LanguageItem>();
            if (MultilingualComboBox.DataSource == null && MultilingualComboBox.Items != null)
            {
                int i = 0;
                foreach (var item in MultilingualComboBox.Items)
                {
                    // Keys run by position: with baseName MainForm and a box named cboMode, the
                    // first item is keyed MainForm.cboMode.Items0, then Items1, and so on.
                    result.Add(new LanguageItem(string.Format("{0}.{1}.Items{2}", baseName, MultilingualComboBox.Name, i++), item?.ToString()));
                }
            }
            return result;
        }

        public string Name(object control)
        {
            ComboBox MultilingualComboBox = (ComboBox)control;
            return MultilingualComboBox.Name;
        }

        public bool ExtendBaseName() => false;
    }
}
