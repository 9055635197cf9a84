/*
 * Adapts a ToolStripComboBox by translating its list entries rather than its Text: Change rebuilds
 * the Items list from translated strings, and LanguageItems exports one numbered key per entry.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{
    class MultilingualToolStripComboBox : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            ToolStripComboBox cb = (ToolStripComboBox)control;
            if (cb.Items != null)
            {
                // Translations are gathered into a separate array first because a collection
                // cannot be modified while foreach enumerates it; the list is then cleared and
                // refilled in the same order.
                string[] items = new string[cb.Items.Count];
                int i = 0;
                foreach (var item in cb.Items)
                {
                    // Each entry is looked up by its ToString value, and i keeps the translated
                    // string at the same position as the original entry.
                    items[i++] = MultiLanguageManager.GetText(item?.ToString());
                }
                cb.Items.Clear();
                cb.Items.AddRange(items);
            }
        }
        public object[] Controls(object control, string baseName)
        {
            return null;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            ToolStripComboBox cb = (ToolStripComboBox)control;
            List<LanguageItem> list = new List<LanguageItem>();
            if (cb.Items != null)
            {
                int i = 0;
                foreach (var item in cb.Items)
                {
                    // Keys have no dot before the index: baseName Form1 and Name cbMode give
                    // Form1.cbMode.Items0, Form1.cbMode.Items1 and so on.
                    list.Add(new LanguageItem(string.Format("{0}.{1}.Items{2}", baseName, cb.Name, i++), item?.ToString()));
                }
            }
            return list;
        }
        public string Name(object control)
        {
            ToolStripComboBox cb = (ToolStripComboBox)control;
            return cb.Name;
        }
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
