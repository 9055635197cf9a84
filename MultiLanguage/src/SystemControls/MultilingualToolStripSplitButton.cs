/*
 * Adapts a ToolStripSplitButton the same way as the drop-down button: Text and ToolTipText are
 * translated and exported, and the entries of its drop-down part are returned as children.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{
    class MultilingualToolStripSplitButton : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            ToolStripSplitButton item = (ToolStripSplitButton)control;
            // Each property is translated separately; a null from GetText keeps the current value.
            string language = MultiLanguageManager.GetText(item.Text);
            if (language != null)
                item.Text = language;
            language = MultiLanguageManager.GetText(item.ToolTipText);
            if (language != null)
                item.ToolTipText = language;
        }
        /// <summary>
        /// Entries come from DropDownItems and are copied in order into a new array, zero-length
        /// when the split button has no entries.
        /// </summary>
        public object[] Controls(object control, string baseName)
        {
            ToolStripSplitButton tssb = (ToolStripSplitButton)control;
            object[] l = new object[tssb.DropDownItems.Count];
            for (int i = 0; i < l.Length; i++)
            {
                l[i] = tssb.DropDownItems[i];
            }
            return l;
        }
        /// <summary>
        /// Returns Text then ToolTipText, e.g. Form1.splitSave.Text and Form1.splitSave.ToolTipText
        /// for baseName Form1 and Name splitSave.
        /// </summary>
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            ToolStripSplitButton item = (ToolStripSplitButton)control;
            return new List<LanguageItem>()
            {
                new LanguageItem(baseName + "." + item.Name + ".Text", item.Text),
                new LanguageItem(baseName + "." + item.Name + ".ToolTipText", item.ToolTipText)
            };
        }
        public string Name(object control)
        {
            ToolStripSplitButton item = (ToolStripSplitButton)control;
            return item.Name;
        }
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
