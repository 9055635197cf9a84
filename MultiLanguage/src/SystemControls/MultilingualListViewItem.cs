/*
 * Translates a ListViewItem's Text and ToolTipText and hands its subitems back through Controls.
 * Name falls back to Item plus the item's index when the item is unnamed, and both keys use that
 * Name. ExtendBaseName returns true.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{

    internal class MultilingualListViewItem : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            var listViewItem = (ListViewItem)control;
            var result = MultiLanguageManager.GetText(listViewItem.Text);
            if (result != null)
                listViewItem.Text = result;
            result = MultiLanguageManager.GetText(listViewItem.ToolTipText);
            if (result != null)
                listViewItem.ToolTipText = result;
        }

        public object[] Controls(object control, string baseName)
        {
            var listViewItem = (ListViewItem)control;
            // SubItems[0] is the item's own text cell, so it is in the array too, followed by the
            // other columns' subitems in order.
            var result = new object[listViewItem.SubItems.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = listViewItem.SubItems[i];
            }
            return result;
        }

        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            var listViewItem = (ListViewItem)control;
            return new List<LanguageItem>
            {
                new LanguageItem($"{baseName}.{ Name( listViewItem)}.Text",listViewItem.Text),
                new LanguageItem($"{baseName}.{ Name( listViewItem)}.ToolTipText", listViewItem.ToolTipText)
            };
        }

        public string Name(object control)
        {
            var listViewItem = (ListViewItem)control;
            string s = listViewItem.Name;
            if (string.IsNullOrEmpty(s))
            {
                // An unnamed item at index 5 is called Item5, which gives the keys
                // {baseName}.Item5.Text and {baseName}.Item5.ToolTipText.
                s = "Item" + listViewItem.Index.ToString();
            }
            return s;
        }

        public bool ExtendBaseName() => true;
    }
}
