/*
 * Adapts a ToolStripMenuItem: the item's Text and ToolTipText are translated and exported, and
 * Controls exposes its submenu entries as children, which lets a menu tree be walked one level at
 * a time.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{
    class MultilingualToolStripMenuItem : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)control;
            // Lookups use the displayed strings themselves, so an item whose Text was already
            // replaced is looked up by the new value on a later call.
            string language = MultiLanguageManager.GetText(item.Text);
            if (language != null)
                item.Text = language;
            language = MultiLanguageManager.GetText(item.ToolTipText);
            if (language != null)
                item.ToolTipText = language;
        }
        /// <summary>
        /// Copies DropDownItems in order into a new array; a leaf menu item returns a zero-length
        /// array, not null.
        /// </summary>
        public object[] Controls(object control, string baseName)
        {
            ToolStripMenuItem tsmi = (ToolStripMenuItem)control;
            object[] l = new object[tsmi.DropDownItems.Count];
            for (int i = 0; i < l.Length; i++)
            {
                l[i] = tsmi.DropDownItems[i];
            }
            return l;
        }
        /// <summary>
        /// For baseName Form1 and Name mnuOpen the keys are Form1.mnuOpen.Text and
        /// Form1.mnuOpen.ToolTipText.
        /// </summary>
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)control;
            return new List<LanguageItem>()
            {
                new LanguageItem(baseName + "." + item.Name + ".Text", item.Text),
                new LanguageItem(baseName + "." + item.Name + ".ToolTipText", item.ToolTipText)
            };
        }
        public string Name(object control)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)control;
            return item.Name;
        }
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
