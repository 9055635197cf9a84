/*
 * Translates and exports the item strings of an unbound CheckedListBox. A list with a DataSource
 * is skipped in both directions because its items come from the bound data.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{
    internal class MultilingualCheckedListBox : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            CheckedListBox checkedListBox = (CheckedListBox)control;
            // The translated strings are gathered into an array first, because Items is cleared
            // before they are added back.
            if (checkedListBox.DataSource == null && checkedListBox.Items != null)
            {
                string[] strs = new string[checkedListBox.Items.Count];
                int i = 0;
                foreach (var item in checkedListBox.Items)
                {
                    strs[i++] = MultiLanguageManager.GetText(item?.ToString());
                }
                // Clearing and re-adding replaces every original item object with a plain string.
                // Code that stored other objects in Items gets strings back afterwards.
                checkedListBox.Items.Clear();
                checkedListBox.Items.AddRange(strs);
            }
        }

        public object[] Controls(object control, string baseName)
        {
            return null;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            CheckedListBox checkedListBox = (CheckedListBox)control;
            List<LanguageItem> list = new List<LanguageItem>();
            if (checkedListBox.DataSource == null && checkedListBox.Items != null)
            {
                int i = 0;
                foreach (var item in checkedListBox.Items)
                {
                    // Keys are numbered by position, with no dot before the index. For example,
                    // baseName "Main" and a list named clbTags give "Main.clbTags.Items0",
                    // "Main.clbTags.Items1".
                    list.Add(new LanguageItem($"{baseName}.{checkedListBox.Name}.Items{i++}", item?.ToString()));
                }
            }
            return list;
        }

        public string Name(object control)
        {
            CheckedListBox checkedListBox = (CheckedListBox)control;
            return checkedListBox.Name;
        }

        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
