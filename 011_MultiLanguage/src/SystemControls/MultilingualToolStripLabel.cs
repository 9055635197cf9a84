using System.Collections.Generic;
using System.Windows.Forms;

namespace MultiLanguage.SystemControls
{
    /// <summary>
    /// Adapter for a ToolStripLabel; it has no children, and Text and ToolTipText are swapped
    /// independently.
    /// </summary>
    class MultilingualToolStripLabel : IMultiLanguageControl
    {
        public void Change(object control, string baseName)
        {
            ToolStripLabel b = (ToolStripLabel)control;
            string language = MultiLanguageManager.GetText(b.Text);
            if (language != null)
                b.Text = language;
            // A missing tooltip translation keeps the current tooltip while Text may still change.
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
            ToolStripLabel b = (ToolStripLabel)control;
            // Two items per label, e.g. "Form1.lbl.Text" and "Form1.lbl.ToolTipText" when baseName
            // is "Form1".
            return new List<LanguageItem>()
            {
                new LanguageItem(baseName + "." + b.Name + ".Text", b.Text),
                new LanguageItem(baseName + "." + b.Name + ".ToolTipText", b.ToolTipText)
            };
        }
        public string Name(object control)
        {
            ToolStripLabel b = (ToolStripLabel)control;
            return b.Name;
        }
        public bool ExtendBaseName()
        {
            return false;
        }
    }
}
