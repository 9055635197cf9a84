/*
 * Adapts a ToolStripLabel: Text and ToolTipText are translated and exported, and Controls returns
 * null because a label has no sub-items.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{
    class MultilingualToolStripLabel : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            ToolStripLabel item = (ToolStripLabel)control;
            // Text and ToolTipText are each looked up by their current value, and a null lookup
            // keeps the existing string.
            string language = MultiLanguageManager.GetText(item.Text);
            if (language != null)
                item.Text = language;
            language = MultiLanguageManager.GetText(item.ToolTipText);
            if (language != null)
                item.ToolTipText = language;
        }
        public object[] Controls(object control, string baseName)
        {
            return null;
        }
        /// <summary>
        /// The two keys share a prefix and differ only in the last segment, e.g.
        /// Form1.lblStatus.Text and Form1.lblStatus.ToolTipText.
        /// </summary>
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            ToolStripLabel item = (ToolStripLabel)control;
            return new List<LanguageItem>()
            {
                new LanguageItem(baseName + "." + item.Name + ".Text", item.Text),
                new LanguageItem(baseName + "." + item.Name + ".ToolTipText", item.ToolTipText)
            };
        }
        public string Name(object control)
        {
            ToolStripLabel item = (ToolStripLabel)control;
            return item.Name;
        }
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
