using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{
    /// <summary>
    /// Adapter for a ToolStripProgressBar; it shows no translatable Text, so only the tooltip is
    /// handled.
    /// </summary>
    class MultilingualToolStripProgressBar : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            ToolStripProgressBar b = (ToolStripProgressBar)control;
            // The tooltip is replaced only when GetText returns a non-null translation.
            string language = MultiLanguageManager.GetText(b.ToolTipText);
            if (language != null)
                b.ToolTipText = language;
        }
        public object[] Controls(object control, string baseName)
        {
            return null;
        }
        public List<LanguageItem> LanguageItems(object control, string baseName)
        {
            ToolStripProgressBar b = (ToolStripProgressBar)control;
            // A single key, e.g. "Form1.progress.ToolTipText".
            return new List<LanguageItem>()
            {
                new LanguageItem(baseName + "." + b.Name + ".ToolTipText", b.ToolTipText)
            };
        }
        public string Name(object control)
        {
            ToolStripProgressBar b = (ToolStripProgressBar)control;
            return b.Name;
        }
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
