/*
 * Adapts a ToolStripStatusLabel: Text and ToolTipText are translated in place and exported as two
 * keys, and Controls returns null since the label reports no children.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{
    class MultilingualToolStripStatusLabel : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            ToolStripStatusLabel item = (ToolStripStatusLabel)control;
            // Lookup is by the current text, not by the key LanguageItems builds, and baseName is
            // unused; a null result keeps the old value.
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
        /// For baseName Form1 and Name statusLabel1 the keys are Form1.statusLabel1.Text and
        /// Form1.statusLabel1.ToolTipText.
        /// </summary>
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            ToolStripStatusLabel item = (ToolStripStatusLabel)control;
            return new List<LanguageItem>()
            {
                new LanguageItem(baseName + "." + item.Name + ".Text", item.Text),
                new LanguageItem(baseName + "." + item.Name + ".ToolTipText", item.ToolTipText)
            };
        }
        public string Name(object control)
        {
            ToolStripStatusLabel item = (ToolStripStatusLabel)control;
            return item.Name;
        }
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
