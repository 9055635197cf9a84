using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{
    /// <summary>
    /// Adapter for a ToolStripStatusLabel; it has no children, and Text and ToolTipText are
    /// translated separately.
    /// </summary>
    class MultilingualToolStripStatusLabel : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            ToolStripStatusLabel b = (ToolStripStatusLabel)control;
            string language = MultiLanguageManager.GetText(b.Text);
            if (language != null)
                b.Text = language;
            // A null from GetText leaves the tooltip as it is.
            language = MultiLanguageManager.GetText(b.ToolTipText);
            if (language != null)
                b.ToolTipText = language;
        }
        public object[] Controls(object control, string baseName)
        {
            return null;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            ToolStripStatusLabel b = (ToolStripStatusLabel)control;
            // Yields e.g. "Form1.status.Text" and "Form1.status.ToolTipText" under baseName
            // "Form1".
            return new List<LanguageItem>()
            {
                new LanguageItem(baseName + "." + b.Name + ".Text", b.Text),
                new LanguageItem(baseName + "." + b.Name + ".ToolTipText", b.ToolTipText)
            };
        }
        public string Name(object control)
        {
            ToolStripStatusLabel b = (ToolStripStatusLabel)control;
            return b.Name;
        }
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
