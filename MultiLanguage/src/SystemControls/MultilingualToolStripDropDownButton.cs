/*
 * Adapts a ToolStripDropDownButton: Text and ToolTipText are translated and exported like a plain
 * button, and Controls returns the drop-down's entries so they are exposed as children.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{
    class MultilingualToolStripDropDownButton : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            ToolStripDropDownButton item = (ToolStripDropDownButton)control;
            // A null from GetText means no translation, so the current value stays; the two
            // properties are handled one after the other.
            string language = MultiLanguageManager.GetText(item.Text);
            if (language != null)
                item.Text = language;
            language = MultiLanguageManager.GetText(item.ToolTipText);
            if (language != null)
                item.ToolTipText = language;
        }
        /// <summary>
        /// DropDownItems, not Items, holds the entries; they are copied in order into a new array,
        /// zero-length when the button has no entries.
        /// </summary>
        public object[] Controls(object control, string baseName)
        {
            ToolStripDropDownButton tsddb = (ToolStripDropDownButton)control;
            object[] l = new object[tsddb.DropDownItems.Count];
            for (int i = 0; i < l.Length; i++)
            {
                l[i] = tsddb.DropDownItems[i];
            }
            return l;
        }
        /// <summary>
        /// Exports two keys, e.g. Form1.ddbView.Text and Form1.ddbView.ToolTipText for baseName
        /// Form1 and Name ddbView.
        /// </summary>
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            ToolStripDropDownButton item = (ToolStripDropDownButton)control;
            return new List<LanguageItem>()
            {
            new LanguageItem(baseName + "." + item.Name + ".Text", item.Text),
            new LanguageItem(baseName + "." + item.Name + ".ToolTipText", item.ToolTipText)
            };
        }
        public string Name(object control)
        {
            ToolStripDropDownButton item = (ToolStripDropDownButton)control;
            return item.Name;
        }
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
