/*
 * Adapts a ToolStripButton, translating and exporting two strings, Text and ToolTipText, and
 * reporting no child items.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{
    class MultilingualToolStripButton : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            ToolStripButton item = (ToolStripButton)control;
            // Each string is looked up by its current value; a null result from GetText leaves
            // that property unchanged, so Text and ToolTipText are translated independently of
            // each other.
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
        /// Returns two entries in fixed order, e.g. baseName Form1 and Name btnSave give
        /// Form1.btnSave.Text and then Form1.btnSave.ToolTipText.
        /// </summary>
        public List<LanguageItem> LanguageItems(object control, string baseName)
            {
            ToolStripButton item = (ToolStripButton)control;
            return new List<LanguageItem>()
            {
                new LanguageItem(baseName + "." + item.Name + ".Text", item.Text),
                new LanguageItem(baseName + "." + item.Name + ".ToolTipText", item.ToolTipText)
            };
        }
        public string Name(object control)
        {
            ToolStripButton item = (ToolStripButton)control;
            return item.Name;
        }
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
